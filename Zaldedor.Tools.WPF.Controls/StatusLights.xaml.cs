/*
 * Drives a two-lamp red and green indicator whose look is chosen by CurrentState. Each state
 * change runs a callback that builds fresh radial gradient brushes and assigns them to the
 * RedColour and GreenColour dependency properties, which the control's markup can bind to. The
 * constructor paints the lamps once for the default state, because the callback runs only on a
 * change. A lit lamp fades from a bright centre colour to a darker edge, and an unlit lamp is one
 * flat, partly transparent colour.
 */
using System.Windows;
using System.Windows.Media;

namespace Zaldedor.Tools.WPF.Controls
{
    public partial class StatusLights
    {
        public enum LightState
        {
            OFF = 0,
            RED = 1,
            GREEN = 2,
        }

        /// <summary>
        /// Defaults to OFF, and CurrentStatePropertyCallback repaints both lamps on every change of
        /// value.
        /// </summary>
        public static readonly DependencyProperty CurrentStateProperty = DependencyProperty.Register(
          "CurrentState", typeof(LightState), typeof(StatusLights), new PropertyMetadata(LightState.OFF, CurrentStatePropertyCallback));
        public LightState CurrentState
        {
            get { return (LightState)GetValue(CurrentStateProperty); }
            set { SetValue(CurrentStateProperty, value); }
        }

        /// <summary>
        /// SetColours writes this, so a brush set from outside is replaced at the next state
        /// change.
        /// </summary>
        public static readonly DependencyProperty RedColourProperty = DependencyProperty.Register(
          "RedColour", typeof(RadialGradientBrush), typeof(StatusLights));
        public RadialGradientBrush RedColour
        {
            get { return (RadialGradientBrush)GetValue(RedColourProperty); }
            set { SetValue(RedColourProperty, value); }
        }

        public static readonly DependencyProperty GreenColourProperty = DependencyProperty.Register(
          "GreenColour", typeof(RadialGradientBrush), typeof(StatusLights));
        public RadialGradientBrush GreenColour
        {
            get { return (RadialGradientBrush)GetValue(GreenColourProperty); }
            set { SetValue(GreenColourProperty, value); }
        }

        /// <summary>
        /// Alpha 80 of 255 makes an unlit lamp dim and partly see-through, while the lit colours
        /// are fully opaque.
        /// </summary>
        private Color redOFFColour = Color.FromArgb(80, 139, 0, 0);
        private Color redONColour1 = Color.FromArgb(255, 139, 0, 0);
        private Color redONColour2 = Color.FromArgb(255, 255, 150, 50);

        private Color greenOFFColour = Color.FromArgb(80, 0, 100, 0);
        private Color greenONColour1 = Color.FromArgb(255, 0, 100, 0);
        private Color greenONColour2 = Color.FromArgb(255, 173, 255, 47);

        /// <summary>
        /// The highlight point is in the brush's relative 0 to 1 space, so this moves it up and
        /// left of the centre for every brush built in SetColours.
        /// </summary>
        private Point gradientOrigin = new Point(0.2, 0.2);

        public StatusLights()
        {
            this.InitializeComponent();
            // The change callback does not run for the default OFF, so the lamps are set from it
            // here.
            this.SetColours(this.CurrentState);
        }

        private void SetColours(LightState state)
        {
            // The first colour sits at the gradient origin and the second at the edge, so a lit
            // lamp is brightest near the highlight.
            RadialGradientBrush greenON = new RadialGradientBrush(greenONColour2, greenONColour1);
            greenON.GradientOrigin = gradientOrigin;

            RadialGradientBrush greenOFF = new RadialGradientBrush(greenOFFColour, greenOFFColour);
            greenOFF.GradientOrigin = gradientOrigin;

            RadialGradientBrush redON = new RadialGradientBrush(redONColour2, redONColour1);
            redON.GradientOrigin = gradientOrigin;

            RadialGradientBrush redOFF = new RadialGradientBrush(redOFFColour, redOFFColour);
            redOFF.GradientOrigin = gradientOrigin;

            // New brushes are made on each call, so a brush handed out earlier is never changed
            // afterwards.
            switch (state)
            {
                case LightState.OFF:
                    this.RedColour = redOFF;
                    this.GreenColour = greenOFF;
                    break;

                case LightState.GREEN:
                    this.RedColour = redOFF;
                    this.GreenColour = greenON;
                    break;

                case LightState.RED:
                    this.RedColour = redON;
                    this.GreenColour = greenOFF;
                    break;

                // Reached only by an integer cast to LightState outside the named values, and
                // these brushes keep the default centred origin.
                default:
                    this.RedColour = new RadialGradientBrush(redOFFColour, redOFFColour);
                    this.GreenColour = new RadialGradientBrush(greenOFFColour, greenOFFColour);
                    break;
            }
        }

        public event System.EventHandler<System.EventArgs> CurrentStatePropertyChanged;

        /// <summary>
        /// Runs after the new value is stored, and d is always a StatusLights because the property
        /// is registered only on this type.
        /// </summary>
        private static void CurrentStatePropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StatusLights instance = d as StatusLights;
            instance.SetColours((LightState)e.NewValue);
        }

        public event System.EventHandler<System.EventArgs> RedColourPropertyChanged;

        public event System.EventHandler<System.EventArgs> GreenColourPropertyChanged;
    }
}
