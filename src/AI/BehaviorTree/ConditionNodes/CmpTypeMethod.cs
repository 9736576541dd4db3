/*
 * Evaluates an integer comparison chosen by a CmpType value, returning lv compared against rv.
 */
namespace AI.BehaviorTree.ConditionNodes
{
	class CmpTypeMethod
	{
		public CmpTypeMethod ()
		{
		}

        public static bool Cmp(CmpType cmp, int lv, int rv)
        {
            bool _ret = false;

            // Operands stay in order, so Cmp(CmpType.lt, 2, 5) is true and Cmp(CmpType.gt, 2, 5)
            // is false; any unlisted value yields false.
            switch (cmp)
            {
                case CmpType.lt:
                    _ret = lv < rv;
                    break;
                case CmpType.le:
                    _ret = lv <= rv;
                    break;
                case CmpType.eq:
                    _ret = lv == rv;
                    break;
                case CmpType.ge:
                    _ret = lv >= rv;
                    break;
                case CmpType.gt:
                    _ret = lv > rv;
                    break;
                default:
                    _ret = false;
                    break;
            }

            return _ret;
        }
	}
}
