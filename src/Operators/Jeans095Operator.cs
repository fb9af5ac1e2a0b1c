/*
 * Concrete operator for code +38095, with everything else from BaseJeansOperator.
 */
namespace FreeSMS.Operators
{
	public class Jeans095Operator : BaseJeansOperator
	{
        public override string Code
        {
            get
            {
                return "+38095";
            }
        }
	}
}
