namespace Zaldedor.Tools.LBC.Common
{
    /// <summary>
    /// Color of the LED blink.
    /// </summary>
    public enum LEDBlinkColour
    {
        /// <summary>
        /// LED not blinking.
        /// </summary>
        Off,
        /// <summary>
        /// LED is blinking red.
        /// </summary>
        Red,
        /// <summary>
        /// LED is blinking green.
        /// </summary>
        Green,
        /// <summary>
        /// LED is blinking yellow.
        /// </summary>
        Yellow
    }
}
