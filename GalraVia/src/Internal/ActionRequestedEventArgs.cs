/*
 * Carries a requested action and an optional description to event handlers; only the internal
 * constructors set them, and a description-only request uses ActionType.None.
 */
namespace GalraVia.Wpf.Internal
{
    public class ActionRequestedEventArgs
    {
        public ActionType Action { get; private set; }
        public string Description { get; private set; }

        internal ActionRequestedEventArgs(ActionType action)
        {
            this.Action = action;
        }

        internal ActionRequestedEventArgs(ActionType action, string description) : this(action)
        {
            this.Description = description;
        }

        internal ActionRequestedEventArgs(string description) : this(ActionType.None, description)
        {
        }
    }
}
