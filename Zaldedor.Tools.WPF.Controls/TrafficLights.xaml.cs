/*
 * A WPF user control that draws a three-lamp traffic signal. It exposes the lit lamp as the
 * CurrentState dependency property and each lamp's fill as its own brush property. When
 * CurrentState changes, the static change callback calls SetColours. SetColours builds gradient
 * brushes from the colour fields and writes them to RedColour, AmberColour and GreenColour. The
 * constructor calls SetColours once so the lamps show the OFF look before any change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zaldedor.Tools.WPF.Controls
{
  public partial class TrafficLights : UserControl
  {
    /// <summary>
    /// Names which single lamp is lit; OFF leaves every lamp dim.
    /// </summary>
    public enum LightState
    {
      OFF,
      RED,
      AMBER,
      GREEN
    }

    /// <summary>
    /// Defaults to OFF; the callback does not run for a default value, so the constructor sets the
    /// lamps itself.
    /// </summary>
    public static readonly DependencyProperty CurrentStateProperty =
        DependencyProperty.Register
        (
          "CurrentState",
          typeof(LightState),
          typeof(TrafficLights),
          new PropertyMetadata(LightState.OFF, CurrentStatePropertyCallback)
        );

    /// <summary>
    /// CLR wrapper over the dependency property. WPF calls the change callback only when the stored
    /// value actually differs, so assigning the current state again does not rebuild the brushes.
    /// </summary>
    public LightState CurrentState
    {
      get
      {
        return (LightState)GetValue(CurrentStateProperty);
      }
      set
      {
        SetValue(CurrentStateProperty, value);
      }
    }

    public event EventHandler<EventArgs> CurrentStatePropertyChanged;

    /// <summary>
    /// Registered only on TrafficLights, so d is expected to be this control. Each lamp is
    /// recoloured for the new state.
    /// </summary>
    private static void CurrentStatePropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      TrafficLights control = d as TrafficLights;
      control.SetColours((LightState)e.NewValue);
    }

    /// <summary>
    /// Has no default metadata, so the value is null until the constructor's SetColours call
    /// assigns a brush.
    /// </summary>
    public static readonly DependencyProperty RedColourProperty =
      DependencyProperty.Register
      (
        "RedColour",
        typeof(RadialGradientBrush),
        typeof(TrafficLights)
      );

    public RadialGradientBrush RedColour
    {
      get
      {
        return (RadialGradientBrush)GetValue(RedColourProperty);
      }
      set
      {
        SetValue(RedColourProperty, value);
      }
    }
    public event EventHandler<EventArgs> RedColourPropertyChanged;

    /// <summary>
    /// OFF colours use alpha 80 of 255, about 31 percent opacity, so a dark lamp looks faint. The
    /// ON pairs are fully opaque and combine a deep edge colour with a lighter centre colour.
    /// </summary>
    Color redOFFColour = Color.FromArgb(80, 139, 0, 0);
    Color redONColour1 = Color.FromArgb(255, 139, 0, 0);
    Color redONColour2 = Color.FromArgb(255, 255, 150, 50);

    Color greenOFFColour = Color.FromArgb(80, 0, 100, 0);
    Color greenONColour1 = Color.FromArgb(255, 0, 100, 0);
    Color greenONColour2 = Color.FromArgb(255, 173, 255, 47);

    Color amberOFFColour = Color.FromArgb(80, 255, 140, 0);
    Color amberONColour1 = Color.FromArgb(255, 255, 140, 0);
    Color amberONColour2 = Color.FromArgb(255, 250, 250, 210);

    /// <summary>
    /// Relative brush coordinates: 0.2, 0.2 moves the gradient's bright start toward the upper left
    /// of each lamp.
    /// </summary>
    Point gradientOrigin = new Point(0.2, 0.2);

    public static readonly DependencyProperty GreenColourProperty =
      DependencyProperty.Register
      (
        "GreenColour",
        typeof(RadialGradientBrush),
        typeof(TrafficLights)
      );

    public RadialGradientBrush GreenColour
    {
      get
      {
        return (RadialGradientBrush)GetValue(GreenColourProperty);
      }
      set
      {
        SetValue(GreenColourProperty, value);
      }
    }

    public event EventHandler<EventArgs> GreenColourPropertyChanged;

    public static readonly DependencyProperty AmberColourProperty =
      DependencyProperty.Register
      (
        "AmberColour",
        typeof(RadialGradientBrush),
        typeof(TrafficLights)
      );

    public RadialGradientBrush AmberColour
    {
      get
      {
        return (RadialGradientBrush)GetValue(AmberColourProperty);
      }
      set
      {
        SetValue(AmberColourProperty, value);
      }
    }

    public event EventHandler<EventArgs> AmberColourPropertyChanged;

    public TrafficLights()
    {
      InitializeComponent();
      // The change callback does not run for the default OFF, so the lamps are set from it here.
      SetColours(CurrentState);
    }

    /// <summary>
    /// Builds six new brushes on every call: an ON and an OFF brush for each lamp. It then assigns
    /// three of them, so the lamp properties never share brush instances across calls.
    /// </summary>
    private void SetColours(LightState state)
    {
      // The first colour sits at the gradient origin, so the light centre colour fades out to the
      // deeper edge colour. The OFF brushes repeat one colour, which gives a flat fill.
      RadialGradientBrush amberON = new RadialGradientBrush(amberONColour2, amberONColour1);
      amberON.GradientOrigin = gradientOrigin;
      RadialGradientBrush amberOFF = new RadialGradientBrush(amberOFFColour, amberOFFColour);
      amberOFF.GradientOrigin = gradientOrigin;

      RadialGradientBrush greenON = new RadialGradientBrush(greenONColour2, greenONColour1);
      greenON.GradientOrigin = gradientOrigin;
      RadialGradientBrush greenOFF = new RadialGradientBrush(greenOFFColour, greenOFFColour);
      greenOFF.GradientOrigin = gradientOrigin;

      RadialGradientBrush redON = new RadialGradientBrush(redONColour2, redONColour1);
      redON.GradientOrigin = gradientOrigin;
      RadialGradientBrush redOFF = new RadialGradientBrush(redOFFColour, redOFFColour);
      redOFF.GradientOrigin = gradientOrigin;

      // Each named state lights at most one lamp. For example, AMBER gives the amber lamp its ON
      // gradient, and red and green keep their OFF brushes.
      if (state == LightState.OFF)
      {
        RedColour = redOFF;
        AmberColour = amberOFF;
        GreenColour = greenOFF;
      }
      else if (state == LightState.GREEN)
      {
        RedColour = redOFF;
        AmberColour = amberOFF;
        GreenColour = greenON;
      }
      else if (state == LightState.AMBER)
      {
        RedColour = redOFF;
        AmberColour = amberON;
        GreenColour = greenOFF;
      }
      else if (state == LightState.RED)
      {
        RedColour = redON;
        AmberColour = amberOFF;
        GreenColour = greenOFF;
      }
      else
      {
        // Reached only for an integer cast to LightState outside the four names. It uses OFF
        // colours with the brush's own default gradient origin rather than gradientOrigin.
        RedColour = new RadialGradientBrush(redOFFColour, redOFFColour);
        AmberColour = new RadialGradientBrush(amberOFFColour, amberOFFColour);
        GreenColour = new RadialGradientBrush(greenOFFColour, greenOFFColour);
      }
    }
  }
}
