/*
 * Backs the right panel's "More" button. It wraps the gallery adjustment commands and a histogram
 * visibility command from the shared command mediators into delegate commands, then builds the
 * context menu from them. The histogram entry is a checkable item whose check mark starts from the
 * settings and afterwards follows HistogramVisibilityChangedEvent, delivered on the UI thread. In
 * plugin mode the sync, copy and paste entries are left out of the menu.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Luminar.DAM.Core.Mediators;
using Luminar.DAM.Core.Settings;
using Prism.Commands;
using Prism.Events;
using Common.Plugin;

namespace Luminar4.RightPanel.ViewModels.TabButtons
{
    public class MenuButtonViewModel: ObservableItem, IPanelButtonViewModel
    {
        private readonly IDAMSettings _settings;
        private ICommonMenuItem _showHideHistogramMenuItem;
        /// <summary>
        /// Translated once, when the instance is constructed.
        /// </summary>
        private readonly string _showHistogramPanel = "Show Histogram".Translate();

        public ObservableCollection<ICommonMenuItem> MoreContextMenuItems { get; set; }

        public DelegateCommand HistogramCommand { get; }

        public DelegateCommand ResetAdjustmentsCommand { get; }
        public DelegateCommand CopyAdjustmentsCommand { get; }
        public DelegateCommand PasteAdjustmentsCommand { get; }
        public DelegateCommand SyncAdjustmentsCommand { get; }


        public string ToolTipText => "More".Translate();

        public MenuButtonViewModel(IDAMSettings settings, IEventAggregator eventAggregator)
        {
            _settings = settings;
            // The subscription is made with keepSubscriberReferenceAlive set to false. The handler
            // uses _showHideHistogramMenuItem, which Init creates later in this constructor.
            eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent, ThreadOption.UIThread, false);
            var commonCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            var damCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            HistogramCommand = commonCommands.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.ToDelegateCommand();

            ResetAdjustmentsCommand = damCommands.GalleryCommands.ResetAdjustment.ToDelegateCommand();
            CopyAdjustmentsCommand = damCommands.GalleryCommands.CopyAdjustment.ToDelegateCommand();
            PasteAdjustmentsCommand = damCommands.GalleryCommands.PasteAdjustment.ToDelegateCommand();
            SyncAdjustmentsCommand = damCommands.GalleryCommands.SyncAdjustment.ToDelegateCommand();

            // Init must run after the commands are assigned, because the menu items are built from
            // those command instances.
            Init();
        }

        private void Init()
        {
            MoreContextMenuItems = new ObservableCollection<ICommonMenuItem>();
            InitMoreMenu();
        }

        private void InitMoreMenu()
        {
            _showHideHistogramMenuItem = new MenuSelectableItem(_showHistogramPanel, HistogramCommand);
            _showHideHistogramMenuItem.IsChecked = _settings.IsHistogramVisible;

            var collection = new List<ICommonMenuItem>();
            collection.Add(new MenuSelectableItem("Revert to Original".Translate(), ResetAdjustmentsCommand));
            collection.Add(new MenuSeparator());

            // Outside plugin mode the order is Revert, separator, Sync, separator, Copy, Paste,
            // separator, histogram toggle. In plugin mode it is only Revert, separator, histogram
            // toggle.
            if (!PluginHelper.Instance.IsPluginMode)
            {
                collection.Add(new MenuSelectableItem("Sync Adjustments".Translate(), SyncAdjustmentsCommand));
                collection.Add(new MenuSeparator());
                collection.Add(new MenuSelectableItem("Copy Adjustments".Translate(), CopyAdjustmentsCommand));
                collection.Add(new MenuSelectableItem("Paste Adjustments".Translate(), PasteAdjustmentsCommand));
                collection.Add(new MenuSeparator());
            }

            collection.Add(_showHideHistogramMenuItem);
            // The collection is replaced rather than filled, so the property holds a new instance
            // after this call.
            MoreContextMenuItems = new ObservableCollection<ICommonMenuItem>(collection);
        }

        private void OnHistogramVisibilityChangedEvent(bool state)
        {
            // Only the check mark is updated and the command is not run, so the item just reflects
            // a visibility change made elsewhere.
            _showHideHistogramMenuItem.IsChecked = state;
        }
    }
}
