using Common.Infrastructure.Events.UIEvents;
using Luminar.DAM.Core.Settings;
using Prism.Events;

namespace Luminar.RightPanel.Models
{
    /// <summary>
    /// Keeps the panel's state in the settings and tells the rest of the app about it.
    /// </summary>
    public class RightPanelModel
    {
        private readonly IDAMSettings _settings;
        private readonly IEventAggregator _eventAggregator;

        public RightPanelModel(IDAMSettings settings, IEventAggregator eventAggregator)
        {
            _settings = settings;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Stores the new visibility, then publishes it, so the More menu checks its histogram item.
        /// </summary>
        public void HistogramVisibilityChanged(bool isVisible)
        {
            _settings.IsHistogramVisible = isVisible;
            _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Publish(isVisible);
        }
    }
}
