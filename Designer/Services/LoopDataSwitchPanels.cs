#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Designer.Common;
using Designer.Model;
using Designer.Model.Interfaces;
using Designer.Properties;
using Designer.Services.Interfaces;
using Zaldedor.Tools.LBC.Common.DTOs;
using Zaldedor.Tools.LBC.Common.Enums;

#endregion

namespace Designer.Services
{
  /// <summary>
  ///   This service exists to take loop data
  ///   from an existing panel and transplant
  ///   that data onto a newly created panel.
  ///   This supports compatibility with new
  ///   devices, panel types and languages.
  /// </summary>
  public class LoopDataSwitchPanels
  {
    #region Fields

    private StringBuilder _sectionDevices = new StringBuilder();
    private StringBuilder _sectionPeripherals = new StringBuilder();
    private StringBuilder _sectionAuxiliaries = new StringBuilder();
    private StringBuilder _sectionExternalEquipment = new StringBuilder();

    private string _panelDescription;
    private PanelItem _chosenPanelItem;
    private PanelItem _previousPanelItem;
    private IUnityReplacement _container;
    private string _deviceCompatibilityErrors;
    private List<string> _compatibleItemCodes;
    private List<DeviceBasic> _compatibleDevices;
    private List<PeriphBasic> _compatiblePeripheralDevices;
    private List<AuxBasic> _compatibleAuxiliaryDevices;
    private List<EquipmentBasic> _compatibleExternalEquipment;

    #endregion

    #region Properties

    public PanelItem PreviousPanel
    {
      get { return _previousPanelItem; }
      set { _previousPanelItem = value; }
    }

    public PanelItem CurrentPanel
    {
      get { return _chosenPanelItem; }
    }

    #endregion

    /// <summary>
    ///   This contains the string that will be displayed
    ///   to the customer in the event of a failure caused
    ///   by incompatible devices
    /// </summary>
    public string DeviceCompatibilityErrors
    {
      get { return _deviceCompatibilityErrors; }
    }

    /// <summary>
    ///   This method exists to move all the loop
    ///   data into a new panel if possible 
    /// </summary>
    /// <param name="chosenPanelItem">The new panel that has been chosen</param>
    /// <param name="container"></param>
    /// <returns>The new panel with transfered loop data</returns>
    public PanelItem LoadExistingLoopDataToNewPanelItem(PanelItem chosenPanelItem, IUnityReplacement container)
    {
      _container = container;
      _chosenPanelItem = chosenPanelItem;
      // Cleared first, so a switch that fails reports nothing from an earlier one.
      _deviceCompatibilityErrors = string.Empty;
      try
      {
        // Must run first: it resets the report sections and fills the compatible code list that
        // every later Load step checks against.
        LoadDeviceCompatibilityLists(_chosenPanelItem);
        // Each step takes and returns the new panel, so this order decides the order in which
        // items are added and reported.
        chosenPanelItem = LoadLoopData(_previousPanelItem, _chosenPanelItem);
        chosenPanelItem = LoadPeripheralData(_previousPanelItem, chosenPanelItem);
        chosenPanelItem = LoadAuxiliaryData(_previousPanelItem, chosenPanelItem);
        chosenPanelItem = LoadExternalEquipment(_previousPanelItem, chosenPanelItem);
        chosenPanelItem = LoadSounderValues(_previousPanelItem, chosenPanelItem);
        
        // Only reached when every step succeeded; on an exception the report stays empty and the
        // partly filled panel is still returned.
        BuildErrorReportingResult();
      }
      catch (Exception ex)
      {
        // Any failure, including a null previous panel or an unknown panel model, is shown to the
        // user instead of rethrown.
        MessageBox.Show(ex.Message);
      }
      return chosenPanelItem;
    }

    /// <summary>
    /// This method exists to transfer the loop data from
    /// on panel to another (processing any compatibility issues)
    /// </summary>
    /// <param name="previousPanel">The old panel</param>
    /// <param name="chosenPanel">The new panel</param>
    /// <returns>Returns the new panel</returns>
    private PanelItem LoadLoopData(PanelItem previousPanel, PanelItem chosenPanel)
    {
      if (previousPanel == null)
      {
        throw new ArgumentNullException("previousPanel");
      }

      if (chosenPanel == null)
      {
        throw new ArgumentNullException("chosenPanel");
      }

      // Loops run from 1 to MaxNumberOfLoops inclusive, so a panel with 2 loops visits only cases
      // 1 and 2; devices on old loops beyond that are not copied, and are reported below.
      for (var i = 1; i < (chosenPanel.MaxNumberOfLoops + 1); i++)
      {
        switch (i)
        {
          case (1):
            // Only the old panel's loop is checked for null; the new panel's loop of the same
            // number is used as if present.
            if (previousPanel.LoopOne == null)
            {
              continue;
            }
            foreach (DeviceUIData device in previousPanel.LoopOne.Devices)
            {
              if (_compatibleItemCodes.Contains(device.ItemCode))
              {
                chosenPanel.LoopOne.AddDevice(device);
              }
              else
              {
                // The loop number is passed so the message can say where the rejected device sat.
                ReportError(
                  ReportDeviceTypeErrors.Devices, device.ItemCode, 1);
              }
            }
            // Recalculated once after all additions for this loop, even when every device was
            // rejected.
            chosenPanel.LoopOne.ForceRecalculation();
            continue;

          case (2):
            if (previousPanel.LoopTwo == null)
            {
              continue;
            }

            foreach (DeviceUIData device in previousPanel.LoopTwo.Devices)
            {
              if (_compatibleItemCodes.Contains(device.ItemCode))
              {
                chosenPanel.LoopTwo.AddDevice(device);
              }
              else
              {
                ReportError(
                  ReportDeviceTypeErrors.Devices, device.ItemCode, 2);
              }
            }

            chosenPanel.LoopTwo.ForceRecalculation();
            continue;

          case (3):
            if (previousPanel.LoopThree == null)
            {
              continue;
            }

            foreach (DeviceUIData device in previousPanel.LoopThree.Devices)
            {
              if (_compatibleItemCodes.Contains(device.ItemCode))
              {
                chosenPanel.LoopThree.AddDevice(device);
              }
              else
              {
                ReportError(
                  ReportDeviceTypeErrors.Devices, device.ItemCode, 3);
              }
            }

            chosenPanel.LoopThree.ForceRecalculation();
            continue;

          case (4):
            if (previousPanel.LoopFour == null)
            {
              continue;
            }

            foreach (DeviceUIData device in previousPanel.LoopFour.Devices)
            {
              if (_compatibleItemCodes.Contains(device.ItemCode))
              {
                chosenPanel.LoopFour.AddDevice(device);
              }
              else
              {
                ReportError(
                  ReportDeviceTypeErrors.Devices, device.ItemCode, 4);
              }
            }

            chosenPanel.LoopFour.ForceRecalculation();
            continue;

          case (5):
            if (previousPanel.LoopFive == null)
            {
              continue;
            }

            foreach (DeviceUIData device in previousPanel.LoopFive.Devices)
            {
              if (_compatibleItemCodes.Contains(device.ItemCode))
              {
                chosenPanel.LoopFive.AddDevice(device);
              }
              else
              {
                ReportError(
                  ReportDeviceTypeErrors.Devices, device.ItemCode, 5);
              }
            }

            chosenPanel.LoopFive.ForceRecalculation();
            continue;

          case (6):
            if (previousPanel.LoopSix == null)
            {
              continue;
            }

            foreach (DeviceUIData device in previousPanel.LoopSix.Devices)
            {
              if (_compatibleItemCodes.Contains(device.ItemCode))
              {
                chosenPanel.LoopSix.AddDevice(device);
              }
              else
              {
                ReportError(
                  ReportDeviceTypeErrors.Devices, device.ItemCode, 6);
              }
            }

            chosenPanel.LoopSix.ForceRecalculation();
            continue;

          case (7):
            if (previousPanel.LoopSeven == null)
            {
              continue;
            }

            foreach (DeviceUIData device in previousPanel.LoopSeven.Devices)
            {
              if (_compatibleItemCodes.Contains(device.ItemCode))
              {
                chosenPanel.LoopSeven.AddDevice(device);
              }
              else
              {
                ReportError(
                  ReportDeviceTypeErrors.Devices, device.ItemCode, 7);
              }
            }

            chosenPanel.LoopSeven.ForceRecalculation();
            continue;

          case (8):
            if (previousPanel.LoopEight == null)
            {
              continue;
            }

            foreach (DeviceUIData device in previousPanel.LoopEight.Devices)
            {
              if (_compatibleItemCodes.Contains(device.ItemCode))
              {
                chosenPanel.LoopEight.AddDevice(device);
              }
              else
              {
                ReportError(
                  ReportDeviceTypeErrors.Devices, device.ItemCode, 8);
              }
            }

            chosenPanel.LoopEight.ForceRecalculation();

            continue;
        }
      }
      for (var i = chosenPanel.MaxNumberOfLoops + 1; i <= previousPanel.NumberOfLoops; i++)
      {
        foreach (DeviceUIData device in previousPanel.GetLoop((Zaldedor.Tools.LBC.Common.LoopID)i).Devices)
        {
          ReportError(ReportDeviceTypeErrors.Devices, device.ItemCode, i);
        }
      }
      return chosenPanel;
    }

    /// <summary>
    /// This method exists to transfer the peripheral
    /// data from one panel to another (processing any
    /// compatibility issues)
    /// </summary>
    /// <param name="previousPanel">The old panel</param>
    /// <param name="chosenPanel">The new panel</param>
    /// <returns>Returns the new panel with loaded peripheral device</returns>
    private PanelItem LoadPeripheralData(PanelItem previousPanel, PanelItem chosenPanel)
    {
      if (previousPanel == null)
      {
        throw new ArgumentNullException("previousPanel");
      }

      if (chosenPanel == null)
      {
        throw new ArgumentNullException("chosenPanel");
      }

      // Peripherals are not tied to a loop, so rejected ones are reported with loop number 0.
      foreach (var kvp in previousPanel.Peripherals)
      {
        if (_compatibleItemCodes.Contains(kvp.Value.ItemCode))
        {
          chosenPanel.AddPeripheral(kvp.Value);
        }
        else
        {
          ReportError(
            ReportDeviceTypeErrors.Peripherals, kvp.Value.ItemCode, 0);
        }
      }
      return chosenPanel;
    }

    /// <summary>
    /// This method exists to transfer the auxilary
    /// data from one panel to another (processing any
    /// compatibility issues)
    /// </summary>
    /// <param name="previousPanel">The old panel</param>
    /// <param name="chosenPanel">The new panel</param>
    /// <returns>Returns the new panel with loaded auxilary device</returns>
    private PanelItem LoadAuxiliaryData(PanelItem previousPanel, PanelItem chosenPanel)
    {
      if (previousPanel == null)
      {
        throw new ArgumentNullException("previousPanel");
      }

      if (chosenPanel == null)
      {
        throw new ArgumentNullException("chosenPanel");
      }

      foreach (var kvp in previousPanel.Auxiliaries)
      {
        if (_compatibleItemCodes.Contains(kvp.Value.ItemCode))
        {
          chosenPanel.AddAuxiliary(kvp.Value);
        }
        else
        {
          ReportError(ReportDeviceTypeErrors.Auxilaries, kvp.Value.ItemCode, 0);
        }
      }
      return chosenPanel;
    }

    /// <summary>
    /// This method exists to transfer the external equipment
    /// data from one panel to another (processing any
    /// compatibility issues)
    /// </summary>
    /// <param name="previousPanel">The old panel</param>
    /// <param name="chosenPanel">The new panel</param>
    /// <returns>Returns the new panel with loaded external equipment</returns>
    private PanelItem LoadExternalEquipment(PanelItem previousPanel, PanelItem chosenPanel)
    {
      if (previousPanel == null)
      {
        throw new ArgumentNullException("previousPanel");
      }

      if (chosenPanel == null)
      {
        throw new ArgumentNullException("chosenPanel");
      }

      foreach (var kvp in previousPanel.Equipments)
      {
        if (_compatibleItemCodes.Contains(kvp.Value.ItemCode))
        {
          chosenPanel.AddEquipment(kvp.Value);
        }
        else
        {
          ReportError(ReportDeviceTypeErrors.ExternalEquipment, kvp.Value.ItemCode, 0);
        }
      }
      return chosenPanel;
    }

    /// <summary>
    /// Copies the four on-board sounder currents unchanged; no compatibility check applies and,
    /// unlike the other steps, null panels are not checked here.
    /// </summary>
    private PanelItem LoadSounderValues(PanelItem previousPanel, PanelItem chosenPanel)
    {
      chosenPanel.OnBoardSounderOneCurrent = previousPanel.OnBoardSounderOneCurrent;
      chosenPanel.OnBoardSounderTwoCurrent = previousPanel.OnBoardSounderTwoCurrent;
      chosenPanel.OnBoardSounderThreeCurrent = previousPanel.OnBoardSounderThreeCurrent;
      chosenPanel.OnBoardSounderFourCurrent = previousPanel.OnBoardSounderFourCurrent;
      return chosenPanel;
    }

    /// <summary>
    /// This method exists to refresh the compatible 
    /// device lists (Market driven)
    /// </summary>
    /// <param name="chosenPanel">The panel to describe as the basis</param>
    private void LoadDeviceCompatibilityLists(PanelItem chosenPanel)
    {
      _sectionDevices = new StringBuilder();
      _sectionPeripherals = new StringBuilder();
      _sectionAuxiliaries = new StringBuilder();
      _sectionExternalEquipment = new StringBuilder();

      // Throws for a model that GetPanelNameLocalised does not list, which aborts the whole switch
      // before any item is moved.
      _panelDescription = String.Format("{0} ({1})", GetPanelNameLocalised(chosenPanel.Model), chosenPanel.ItemCode);

      var settings = _container.ItemSettingsReader;
      _compatibleItemCodes = new List<string>();
      // Lists are looked up for the new panel's model, combined with the market, language and risk
      // currently held by the settings reader.
      _compatibleDevices = _container.ItemDeviceMapper.GetNewDevices(
        settings.Market, chosenPanel.Model, settings.Language, settings.Risk, settings.DefaultTone);
      // One list of codes from all four categories; a code compatible in one category is accepted
      // in any, and duplicates are harmless since only Contains is used.
      _compatibleItemCodes.AddRange(
        _compatibleDevices.Select(x => x.ItemCode).ToList());
      _compatiblePeripheralDevices = _container.ItemPeriphMapper
        .GetPeriph(settings.Market, settings.Language, chosenPanel.Model, settings.Risk, true);
      _compatibleItemCodes.AddRange(
        _compatiblePeripheralDevices.Select(x => x.ItemCode).ToList());
      _compatibleAuxiliaryDevices = _container.ItemAuxMapper
        .GetAux(settings.Market, settings.Language, chosenPanel.Model, settings.Risk, true);
      _compatibleItemCodes.AddRange(
        _compatibleAuxiliaryDevices.Select(x => x.ItemCode).ToList());
      _compatibleExternalEquipment = _container.ItemEquipmentMapper
        .GetEquipment(settings.Market, settings.Language, chosenPanel.Model, settings.Risk, true);
      _compatibleItemCodes.AddRange(
        _compatibleExternalEquipment.Select(x => x.ItemCode).ToList());
    }

    /// <summary>
    /// This method exists to amalgamate all the
    /// compatibility issues for reporting back
    /// to the customer on the algorithm status
    /// </summary>
    /// <param name="displayMessageType">This is the section</param>
    /// <param name="itemCode">The itemCode to report</param>
    /// <param name="loopNumber">The loop on which the device is commissioned</param>
    private void ReportError(ReportDeviceTypeErrors displayMessageType, string itemCode, int loopNumber = 0)
    {
      string fullDeviceName;
      switch (displayMessageType)
      {
        case (ReportDeviceTypeErrors.Devices):
          // The item was rejected because its code is not in the compatible list, so this lookup
          // usually finds nothing and the bare item code is shown.
          var device = _compatibleDevices.FirstOrDefault(a => a.ItemCode == itemCode);
          fullDeviceName = device != null
            ? String.Format("{0} ({1})", device.Description, itemCode)
            : itemCode;

          // The resource string takes the name as {0} and the loop number as {1}.
          _sectionDevices.AppendLine(String.Format(
            DisplayText.ErrorMessage_DeviceNotCompatible, fullDeviceName, loopNumber));
          break;

        case (ReportDeviceTypeErrors.Peripherals):
          var peripheral = _compatiblePeripheralDevices.FirstOrDefault(a => a.ItemCode == itemCode);
          fullDeviceName = peripheral != null
            ? String.Format("{0} ({1})", peripheral.Description, itemCode)
            : itemCode;

          _sectionPeripherals.AppendLine(String.Format(
            DisplayText.ErrorMessage_PeripheralDeviceNotCompatible, fullDeviceName));
          break;

        case (ReportDeviceTypeErrors.Auxilaries):
          var auxiliary = _compatibleAuxiliaryDevices.FirstOrDefault(a => a.ItemCode == itemCode);
          fullDeviceName = auxiliary != null
            ? String.Format("{0} ({1})", auxiliary.Description, itemCode)
            : itemCode;

          _sectionAuxiliaries.AppendLine(String.Format(
            DisplayText.ErrorMessage_AuxilaryDeviceNotCompatible, fullDeviceName));
          break;

        case (ReportDeviceTypeErrors.ExternalEquipment):
          var equipment = _compatibleExternalEquipment.FirstOrDefault(a => a.ItemCode == itemCode);
          fullDeviceName = equipment != null
            ? String.Format("{0} ({1})", equipment.Description, itemCode)
            : itemCode;

          _sectionExternalEquipment.AppendLine(String.Format(
            DisplayText.ErrorMessage_ExternalEquipmentNotCompatible, fullDeviceName));
          break;
      }
    }

    /// <summary>
    /// Selects the report section in ReportError; values match the order the sections are printed
    /// in.
    /// </summary>
    private enum ReportDeviceTypeErrors
    {
      Devices = 0,
      Peripherals = 1,
      Auxilaries = 2,
      ExternalEquipment = 3
    } ;

    /// <summary>
    /// This method exists to get the panel name localised for the chosen 
    /// settings of the previous panel
    /// </summary>
    /// <param name="model">The current chosen model</param>
    /// <returns>The panel type in the current language</returns>
    private string GetPanelNameLocalised(PanelModel model)
    {
      switch (model.ToString())
      {
        case ("ID50"):
          return DisplayText.ID50;

        case ("ID60"):
          return DisplayText.ID60;

        case ("ID2000"):
          return DisplayText.ID2000;

        case ("ID3000"):
          return DisplayText.ID3000;

        case ("ID50_Opal"):
          return DisplayText.ID50Opal;

        case ("ID60_Opal"):
          return DisplayText.ID60Opal;

        case ("ID3000_Opal"):
          return DisplayText.ID3000Opal;

        case ("Pearl"):
          return DisplayText.Pearl;

        case ("FB2L"):
          return DisplayText.FB2L;

        case ("XLS80e"):
          return DisplayText.XLS80e;

        case ("XLS80e_AP"):
          return DisplayText.XLS80e_AP;

        default:
          // Thrown without a message, so the box shown by the caller has only the default
          // exception text.
          throw new Exception();
      }
    }

    /// <summary>
    /// This method exists to build a string for display when devices 
    /// aren't compatible with the new device settings chosen by the user
    /// </summary>
    private void BuildErrorReportingResult()
    {
      var results = new StringBuilder();
      if (_sectionDevices.Length > 0)
      {
        results.AppendLine(
          DisplayText.Device);
        results.AppendLine(_sectionDevices.ToString());
        results.AppendLine();
      }

      if (_sectionPeripherals.Length > 0)
      {
        results.AppendLine(DisplayText.Peripherals);
        results.AppendLine(_sectionPeripherals.ToString());
        results.AppendLine();
      }

      if (_sectionAuxiliaries.Length > 0)
      {
        results.AppendLine(DisplayText.Auxiliaries);
        results.AppendLine(_sectionAuxiliaries.ToString());
        results.AppendLine();
      }

      if (_sectionExternalEquipment.Length > 0)
      {
        results.AppendLine(DisplayText.ExternalEquipment);
        results.AppendLine(_sectionExternalEquipment.ToString());
        results.AppendLine();
      }

      // Empty string means every item was moved; callers can test for that rather than for null.
      _deviceCompatibilityErrors = results.Length > 0
        ? String.Format("{0}\n\n{1}", DisplayText.ErrorMessage_TheFollowingDevicesAreNotCompatible, results)
        : String.Empty;
    }
  }
}
