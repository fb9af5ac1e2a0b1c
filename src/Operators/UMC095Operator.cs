/*
 * Concrete operator for code +38095, with everything else from BaseUMCOperator.
 */
namespace FreeSMS.Operators
{
	public class UMC095Operator : BaseUMCOperator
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
