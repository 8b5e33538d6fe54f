namespace Ralranor.Engine
{
    /// <summary>
    /// A button: an update from the page, whatever its value, runs the presenter method behind it.
    /// </summary>
    public class ActionElement : InputElementBase
    {
        public ActionElement(string id) : base(id, "action", false)
        {
        }

        public override void UpdateValue(string newValue)
        {
            Engine.Run(() => Changed?.Invoke());
        }
    }
}
