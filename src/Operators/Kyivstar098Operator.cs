/*
 * Concrete operator for code +38098, with the rest from BaseKyivstarOperator.
 */
using System.Drawing.Imaging;

namespace FreeSMS.Operators
{
	public class Kyivstar098Operator : BaseKyivstarOperator
	{
        public override string Code
        {
            get
            {
                return "+38098";
            }
        }
	}
}
