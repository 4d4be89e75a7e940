/*
 * Adapts the history steps list to the right-panel tab contract. Its type is HistorySteps, its
 * name is the translated "History", and its layer and navigation methods do nothing.
 */
using System;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.UserControls.Controls.History.Models;
using Common.UserControls.Controls.History.ViewModel;
using Prism.Events;

namespace Luminar4.RightPanel.ViewModels.Tabs
{
    public class HistoryStepsTabViewModel : HistoryStepsViewModel, ITabViewModel
    {
        public FilterGroupType Type { get; } = FilterGroupType.HistorySteps;

        public string TypeName => "History".Translate();

        public bool IsSelected { get; set; }
        
        /// <summary>
        /// The null is cast so that the compiler picks the base constructor that takes a
        /// HistoryStepsModel.
        /// </summary>
        public HistoryStepsTabViewModel(IEventAggregator eventAggregator) : base(eventAggregator, (HistoryStepsModel)null)
        {

        }
        
        public void SetCurrentLayer(ILayer currentLayer)
        {
        }

        public void UpdateLayerInfo(ILayer currentLayer)
        {

        }

        public void OnNavigateToModule(NavigationToViewEnum mode)
        {

        }

        /// <summary>
        /// Declared for the tab contract but never raised by this class.
        /// </summary>
        public event Action<bool> VisibilityChanged;
       
    }
}
