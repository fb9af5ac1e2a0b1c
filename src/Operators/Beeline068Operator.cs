/*
 * Concrete operator for code +38068, sending through BaseBeelineOperator.
 */
using System.Drawing.Imaging;


namespace FreeSMS.Operators
{
	public class Beeline068Operator : BaseBeelineOperator
	{
        public override string Code
        {
            get
            {
                return "+38068";
            }
        }
	}
}
