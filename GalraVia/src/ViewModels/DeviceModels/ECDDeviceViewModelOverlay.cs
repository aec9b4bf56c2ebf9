/*
 * Shows the ECD device diagram as an overlay in which interactions close the overlay instead of
 * navigating. It passes a null view-change callback and shows measurement points. Both the
 * registered CloseCommand and each measurement point's command raise CloseRequested through
 * OnCloseRequested. The view-change hook does nothing. After base.Initialize, reflection sets the
 * cursor of every DeviceButtonViewModel property on Model to an arrow.
 */
using GalraVia.Business.Wpf;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using System;
using System.Reflection;
using System.Windows.Input;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf.Commands;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
  public class ECDDeviceViewModelOverlay : ECDDeviceViewModel, IOverlayModelBase
  {
    /// <summary>
    /// Kept only to produce the translated SelectedChannel text.
    /// </summary>
    private readonly Channel _selectedChannel;

    public ECDDeviceViewModelOverlay(Channel selectedChannel)
      : base(null, true)
    {
      _selectedChannel = selectedChannel;
      // Registered in the constructor, so the close command is usable before Initialize runs.
      CommandHandler.Register(CloseCommand, CloseExcecuted);
    }

    #region IOverlayModelBase
    /// <summary>
    /// Explicit interface event that routes subscriptions to the inherited CloseRequested event.
    /// </summary>
    event EventHandler IOverlayModelBase.CloseRequested
    {
      add { CloseRequested += value; }
      remove { CloseRequested -= value; }
    }
    #endregion IOverlayModelBase

    #region Properties
    public string SelectedChannel
    {
      get { return Translation.Engine.TranslateEnum(_selectedChannel); }
    }
    #endregion Properties

    #region Public Methods
    public override void Initialize()
    {
      base.Initialize();

      // This loop depends on base.Initialize having populated Model.MeasurementPoints; the foreach
      // variable is captured separately on each pass.
      foreach (var item in Model.MeasurementPoints)
      {
        item.Command = new ParameterlessAction(
              () => true,
              () => 
              {
                ExcecuteMeasurementPointFunc((MeasurementPointsEnum)item.Id);
              });
      }

      var typeOfModelElements = Model.GetType();

      //change cursor of device button to arrow
      foreach (PropertyInfo prop in typeOfModelElements.GetProperties())
      {
        // This is an exact type comparison, so properties typed as a derived button type are not
        // matched.
        if (prop.PropertyType == typeof(DeviceButtonViewModel))
        {
          var value = prop.GetValue(Model);
          typeof(DeviceButtonViewModel).GetProperty("Cursor").SetValue(value, Cursors.Arrow);
        }
      }
    }

    
    /// <summary>
    /// The enum argument is unused; every measurement point simply requests closing.
    /// </summary>
    protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
    {
      OnCloseRequested();
    }
    #endregion Public Methods

    #region Protected
    /// <summary>
    /// The override is empty, so device button clicks have no effect in the overlay.
    /// </summary>
    protected override void ExcecuteChangeViewFunc(ControlType controlType)
    {
      //do nothing on ExecuteChangeViewFunc
    }
    #endregion Protected

    #region Private Methods
    private void CloseExcecuted()
    {
      OnCloseRequested();
    }
    #endregion Private Methods
  }
}
