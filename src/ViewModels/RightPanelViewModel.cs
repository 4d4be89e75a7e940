/*
 * Drives the right-hand editing panel: it owns the tab buttons, tracks which tab is shown, toggles
 * the histogram and passes document and layer changes to the tabs. The constructor wires event
 * subscriptions, the histogram toggle command and two analytics aggregators, but the buttons exist
 * only after Init, so every button property is null and the layer handlers do nothing before then.
 * Layer changes flow from NewDocumentCreated or CurrentLayerChanged through OnCurrentLayerChanged
 * into UpdateTabs, which updates checked tabs at once and queues the others on the UI dispatcher.
 * Crop2 navigation, by event or GoToCrop, switches to the Tools tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Common.Core;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Luminar.DAM.Core.Containers;
using Luminar.DAM.Core.DAMEvents;
using Luminar.DAM.Core.Interfaces;
using Luminar.DAM.Core.Models.Nodes;
using Luminar.DAM.Core.Settings;
using Luminar.Filters.Models;
using Luminar4.RightPanel.Factories;
using Luminar4.RightPanel.ViewModels.Tabs;
using Luminar4.RightPanel.ViewModels.TabButtons;
using Common.Infrastructure.ApplicationEnvironment;
using Prism.Commands;
using Prism.Events;
using Luminar.RightPanel.Models;
using Common.Histogram.ViewModels;
using Common.Infrastructure.Events.FiltersCommandEvents;

namespace Luminar4.RightPanel.ViewModels
{
    public class RightPanelViewModel : ObservableItem, ICropSelector
    {
        #region [  Private Fields  ]

        /// <summary>
        /// Tab shown in the panel; set by the tab command, crop navigation and the settings
        /// fallback.
        /// </summary>
        private ITabViewModel _currentViewModel;
        private readonly RightPanelModel _rightPanelModel;
        private readonly IRenderManager _renderManager;
        private readonly IFiltersTabsFactory _filterTabsFactory;
        private readonly IDAMSettings _settings;
        private readonly DAMContainer _container;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Stays null until HistogramViewModel is first read.
        /// </summary>
        private HistogramViewModel _histogramViewModel;
        private bool _histogramIsVisible;
        private ICommand _changeTabCommand;
        private IDispatcher _uiDispatcher;

        /// <summary>
        /// Collects analytics from the filter values kept by _filterValuesSaver; its data is a
        /// nullable pair of event name and properties.
        /// </summary>
        private readonly AnalyticsEventsAggregator<(string eventName,
            Dictionary<string, string> properties)?> _analyticsEventsAggregator;

        /// <summary>
        /// Second aggregator, fed with quick-compare data from _quickCompareValueSaver.
        /// </summary>
        private readonly AnalyticsEventsAggregator<object> _analyticsQuickCompareEventsAggregator;
        
        private readonly FilterValuesSaver _filterValuesSaver;

        private readonly QuickCompareValueSaver _quickCompareValueSaver;

        /// <summary>
        /// Last layer pushed to the tabs; compared by reference to skip repeats and by ID to route
        /// rename events, and set only once Init has made TabButtons.
        /// </summary>
        private ILayer _currentLayer;

        #endregion

        #region [  Visual Properties  ]

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public ITabViewModel CurrentViewModel
        {
            get => _currentViewModel;
            set
            {
                _currentViewModel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards, sharing the panel's render manager.
        /// </summary>
        public HistogramViewModel HistogramViewModel =>
            _histogramViewModel ?? (_histogramViewModel = new HistogramViewModel(_renderManager));

        public bool HistogramIsVisible
        {
            get => _histogramIsVisible;
            set
            {
                // The guard stops repeated sets from reaching the model again; e.g. Init assigning
                // false from settings while the field is still false sends nothing.
                if (_histogramIsVisible != value)
                {
                    _histogramIsVisible = value;
                    // The model is told about the change before bound views are notified.
                    _rightPanelModel.HistogramVisibilityChanged(value);
                    RaisePropertyChanged(nameof(HistogramIsVisible));
                }
            }
        }

        /// <summary>
        /// Built on first read; the command parameter is the clicked tab button.
        /// </summary>
        public ICommand ChangeTabCommand => _changeTabCommand ??
                                            (_changeTabCommand = new DelegateCommand<ITabButtonViewModel>(
                                                ChangeTabCommandExecute));
        #endregion

        #region [  Buttons  ]

        public ObservableCollection<ITabButtonViewModel> TabButtons { get; private set; }

        public MenuButtonViewModel MenuButton { get; }

        /// <summary>
        /// Each button property returns the first button of its group type, so it is null before
        /// Init or when the factory made no such button.
        /// </summary>
        public ITabButtonViewModel ToolsButton => GetButton(FilterGroupType.Tools);
        public ITabButtonViewModel EssentialsButton => GetButton(FilterGroupType.Essentials);
        public ITabButtonViewModel CreativeButton => GetButton(FilterGroupType.Creative);
        public ITabButtonViewModel HistoryButton => GetButton(FilterGroupType.History);
        public ITabButtonViewModel LayersButton => GetButton(FilterGroupType.Layers);
        public ITabButtonViewModel DeprecatedButton => GetButton(FilterGroupType.Deprecated);
        public ITabButtonViewModel OverlaysButton => GetButton(FilterGroupType.Overlays);
        public ITabButtonViewModel PortraitButton => GetButton(FilterGroupType.Portrait);
        public ITabButtonViewModel ProButton => GetButton(FilterGroupType.Pro);

        #endregion

        #region [  Constructor  ]

        public RightPanelViewModel(IRenderManager renderManager,
            IFiltersTabsFactory filterTabsFactory,
            IDAMSettings settings,
            IDispatcher uiDispatcher,
            DAMContainer container,
            FilterValuesSaver filterValuesSaver,
            QuickCompareValueSaver quickCompareValueSaver,
            IEventAggregator eventAggregator)
        {
            _renderManager = renderManager;
            _filterTabsFactory = filterTabsFactory;
            _settings = settings;
            _container = container;
            
            _uiDispatcher = uiDispatcher;
            _eventAggregator = eventAggregator;

            var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _rightPanelModel = new RightPanelModel(settings, eventAggregator);

            // Binds the shared histogram toggle command to this instance, so each execution flips
            // HistogramIsVisible.
            mediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.ActionExecute =
                ChangeHistogramVisibility;

            // UIThread delivery keeps the handlers, which set bound properties, on the UI thread.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnDocumentChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LayerNameChanged>().Subscribe(OnLayerNameChanged, ThreadOption.UIThread);
            
            _filterValuesSaver = filterValuesSaver;
            _quickCompareValueSaver = quickCompareValueSaver;
            // The analytics providers read from the same savers that OnDocumentChanged stamps with
            // the current document Guid.
            var analyticsDataProvider = new FilterValuesProvider(_filterValuesSaver);
            _analyticsEventsAggregator = new AnalyticsEventsAggregator<(string eventName, Dictionary<string, string> properties)?>(analyticsDataProvider, eventAggregator);
            _analyticsQuickCompareEventsAggregator = new AnalyticsEventsAggregator<object>(new QuickCompareDataProvider(_quickCompareValueSaver), eventAggregator);
            RegisterEventsToSendAggregatedAnalytics();

            // delay initialization for TabButtons in Init() method
            MenuButton = new MenuButtonViewModel(settings, _eventAggregator);
        }

        #endregion
        #region [  Public  ]

        /// <summary>
        /// Takes the same path as a Crop2 navigation event; it reads ToolsButton, so Init must have
        /// run.
        /// </summary>
        public void GoToCrop() => OnNavigationToModule(NavigationToViewEnum.Crop2);

        public void Init()
        {
            // Must come first: every button property, the Deprecated tab hook below and
            // SetCurrentViewModelFromSettings all search this collection.
            TabButtons = new ObservableCollection<ITabButtonViewModel>(_filterTabsFactory.CrateTabButtons());

            _eventAggregator.GetEvent<NavigationToModuleEvent>()
                             .Subscribe(OnNavigationToModule, ThreadOption.UIThread);

            // Lets the panel fall back to the default tab when the Deprecated tab is hidden while
            // it is shown.
            DeprecatedButton.GetTab().VisibilityChanged += OnVisibilityChanged;

            HistogramIsVisible = _settings.IsHistogramVisible;

            // A tab that is already current is kept.
            if (CurrentViewModel == null)
                SetCurrentViewModelFromSettings();
        }

        #endregion

        
        private void RegisterEventsToSendAggregatedAnalytics()
        {
            _analyticsEventsAggregator.RegisterEvent<DocumentUnloaded>();
            _analyticsEventsAggregator.RegisterEvent<FilterValueChanged>();
            _analyticsEventsAggregator.RegisterEvent<FilterResetChanged>();
            _analyticsEventsAggregator.RegisterEvent<CurrentLayerChanged, ILayer>();
            _analyticsEventsAggregator.RegisterEvent<SelectedNodeModelChanged, CatalogNodeModel>();
            _analyticsEventsAggregator.RegisterEvent<ExportStarted>();
            _analyticsEventsAggregator.RegisterEvent<CloseAppEvent>();

            // The quick-compare aggregator gets the same events as the one above, plus
            // FilterEnabledChanged.
            _analyticsQuickCompareEventsAggregator.RegisterEvent<DocumentUnloaded>();
            _analyticsQuickCompareEventsAggregator.RegisterEvent<FilterValueChanged>();
            _analyticsQuickCompareEventsAggregator.RegisterEvent<FilterEnabledChanged>();
            _analyticsQuickCompareEventsAggregator.RegisterEvent<FilterResetChanged>();
            _analyticsQuickCompareEventsAggregator.RegisterEvent<CurrentLayerChanged, ILayer>();
            _analyticsQuickCompareEventsAggregator.RegisterEvent<SelectedNodeModelChanged, CatalogNodeModel>();
            _analyticsQuickCompareEventsAggregator.RegisterEvent<ExportStarted>();
            _analyticsQuickCompareEventsAggregator.RegisterEvent<CloseAppEvent>();
        }

        /// <summary>
        /// Bound to the mediator's histogram command in the constructor.
        /// </summary>
        private void ChangeHistogramVisibility() => HistogramIsVisible = !HistogramIsVisible;

        private void OnNavigationToModule(NavigationToViewEnum mode)
        {
            // The Tools tab receives every navigation mode, not only crop.
            var cropTab = ToolsButton.GetTab();

            // For Crop2, the right panel navigation event is published with ViewItemInfo, then
            // Tools is checked and its tab shown before the tab handles the mode.
            if (mode == NavigationToViewEnum.Crop2)
            {
                _eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>()
                                .Publish(NavigationToViewRightPanelEnum.ViewItemInfo);
                ToolsButton.IsChecked = true;
                CurrentViewModel = cropTab;
            }

            cropTab.OnNavigateToModule(mode);
        }

        private void OnDocumentChanged(IImageDocument document)
        {
            // A document can arrive before Init picked a tab; the default tab is then left to Init,
            // which makes the buttons.
            if (CurrentViewModel == null)
                SetCurrentViewModelFromSettings();

            // A null document passes null Guids to both savers and a null layer on to
            // OnCurrentLayerChanged.
            _filterValuesSaver.SaveCurrentDocumentGuid(document?.Guid);
            _quickCompareValueSaver.SaveCurrentDocumentGuid(document?.Guid);
            OnCurrentLayerChanged(document?.CurrentLayer);
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            // Ignored before Init made the tabs, while no document is open, and when the same layer
            // is reported again, so brush mode is not exited and tabs are not rebuilt needlessly.
            if (TabButtons != null && _container.CurrentImageDocument != null && _currentLayer != layer)
            {
                // Remembered before the tabs update so OnLayerNameChanged can match renames by ID.
                _currentLayer = layer;
                // Brush mode is left before the tabs switch to the new layer.
                NavigationManager.Instance.ExitBrushMode();
                UpdateTabs(layer);
            }
        }

        private void OnLayerNameChanged(LayerNameChangedParameters parameters)
        {
            // Only renames of the layer held by the tabs are passed on; TabButtons is non-null
            // here because _currentLayer is only set after Init.
            if (_currentLayer?.ID == parameters.LayerId)
            {
                foreach (var tab in TabButtons)
                {
                    tab.UpdateLayerInfo(_currentLayer);
                }
            }
        }

        private void UpdateTabs(ILayer layer)
        {
            // Checked tabs are updated synchronously; ToList snapshots both groups before the
            // loops run.
            var selected = TabButtons
                           .Where(tab => tab.IsChecked)
                           .ToList();

            var others = TabButtons.Except(selected).ToList();

            foreach (var button in selected)
            {
                button.SetHighlight();
                button.SetCurrentLayer(layer);
            }
            
            foreach (var button in others)
            {
                // Unchecked tabs are updated later at Normal priority, passing the current
                // document's cancellation token, or None when no document is open; nothing is
                // queued when no dispatcher was given.
                _uiDispatcher?.InvokeAsync(delegate
                                           {
                                               button.SetHighlight();
                                               button.SetCurrentLayer(layer);
                                           }
                , DispatcherPriority.Normal
                , _container.CurrentImageDocument?.CancellationToken ?? CancellationToken.None);
            }
        }

        private void SetCurrentViewModelFromSettings()
        {
            // No change when no button of that type exists, or before Init.
            var buttonToChange = TabButtons?.FirstOrDefault(x => x.Type == GetTabFromSettings());
            if (buttonToChange == null)
                return;

            buttonToChange.IsChecked = true;
            CurrentViewModel = buttonToChange.GetTab();
        }

        /// <summary>
        /// Returns Essentials in every case; the settings object is not read here.
        /// </summary>
        private static FilterGroupType GetTabFromSettings()
        {
            return FilterGroupType.Essentials;
        }

        /// <summary>
        /// Shows the clicked button's tab and then leaves brush mode; IsChecked is not set here.
        /// </summary>
        private void ChangeTabCommandExecute(ITabButtonViewModel button)
        {
            CurrentViewModel = button.GetTab();
            NavigationManager.Instance.ExitBrushMode();
        }

        /// <summary>
        /// Null before Init or when no button has that type; when several match, the first wins.
        /// </summary>
        private ITabButtonViewModel GetButton(FilterGroupType filterGroupType)
            => TabButtons?.FirstOrDefault(x => x.Type == filterGroupType);

        private void OnVisibilityChanged(bool isVisible)
        {
            // When the Deprecated tab hides while shown, the panel falls back to the Essentials
            // tab.
            if (!isVisible && CurrentViewModel.Type == FilterGroupType.Deprecated)
                SetCurrentViewModelFromSettings();
        }
    }
}
