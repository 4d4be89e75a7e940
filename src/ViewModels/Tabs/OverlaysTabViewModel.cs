/*
 * Overlays tab that tracks only the current layer's name and raw flag. It has no filters, its type
 * is Presets, and its display name is the translated "Overlays".
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Luminar4.RightPanel.ViewModels.Tabs
{
    public class OverlaysTabViewModel : ObservableItem, ITabViewModel
    {
        private string _layerName;
        private bool _isRawLayer;

        public FilterGroupType Type { get; } = FilterGroupType.Presets;
        public string TypeName => "Overlays".Translate();
        public bool IsSelected { get; set; }
        /// <summary>
        /// Never raised by this class.
        /// </summary>
        public event Action<bool> VisibilityChanged;

        public bool IsRawLayer
        {
            get => _isRawLayer;
            set
            {
                // Raises PropertyChanged on every set, even if the value is unchanged.
                _isRawLayer = value;
                RaisePropertyChanged(nameof(IsRawLayer));
            }
        }

        public string LayerName
        {
            get { return _layerName; }
            set
            {
                _layerName = value;
                RaisePropertyChanged(nameof(LayerName));
            }
        }

        public void SetCurrentLayer(ILayer currentLayer)
        {
            UpdateLayerInfo(currentLayer);
        }

        public void UpdateLayerInfo(ILayer currentLayer)
        {
            // A null layer yields an empty name and false.
            LayerName = currentLayer?.Name ?? String.Empty;
            IsRawLayer = currentLayer?.IsRaw ?? false;
        }

        public void OnNavigateToModule(NavigationToViewEnum mode)
        {
        }
    }
}
