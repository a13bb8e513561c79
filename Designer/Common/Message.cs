/*
 * A list of text lines with a colour string, compared by value. Equals needs the same colour, the
 * same line count and equal lines at each index, so ["a","b"] and ["a","c"] fail at index 1.
 */
using System.Collections.Generic;
using System.Linq;

namespace Designer.Common
{
    public class Message
    {      
        public Message(List<string> text, string colour)
        {
            Text = text;
            Colour = colour;
        }

        public List<string> Text { get; private set;}

        public string Colour { get; private set; }

        public override bool Equals(object obj)
        {
            Common.Message msg = obj as Message;
            if (msg == null || this.Colour != msg.Colour || this.Text.Count != msg.Text.Count)
            {
                return false;
            }
           else
            {
                return !this.Text.
                    Where((line, index) => line != msg.Text[index]).Any();
            }
        }
    }
}
