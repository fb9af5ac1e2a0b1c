/*
 * Concrete operator for code +38091, with everything else from BaseUtelOperator.
 */
using System.Drawing.Imaging;

namespace FreeSMS.Operators
{
	public class Utel091Operator : BaseUtelOperator
	{
        public override string Code
        {
            get
            {
                return "+38091";
            }
        }
	}
}
