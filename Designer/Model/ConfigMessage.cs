namespace Designer.Model
{
    /// <summary>
    /// One line of a loop's result list. Error, Warning and Info tell the kind apart, so a view can
    /// show each kind in its own way; the text is shown as it is.
    /// </summary>
    public abstract class ConfigMessage
    {
        protected ConfigMessage(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class Error : ConfigMessage
    {
        public Error(string text) : base(text)
        {
        }
    }

    public class Warning : ConfigMessage
    {
        public Warning(string text) : base(text)
        {
        }
    }

    public class Info : ConfigMessage
    {
        public Info(string text) : base(text)
        {
        }
    }
}
