/*
 * Registers listeners on construction and removes them on Dispose; both hooks are empty here for
 * subclasses.
 */
namespace AI
{
	/**
	 * @ingroup Manager
	 */
	public class BaseAIManager : IEventManager
	{
		public BaseAIManager()
		{
			AddListeners();
		}

        public virtual void Dispose()
        {
            RemoveListeners();
        }

        public virtual void AddListeners() {
		}

		public virtual void RemoveListeners() {
		}
	}
}
