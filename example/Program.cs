// Starts the panel as its host does (see Host.cs): builds it, opens a document of two
// layers the way the host does, runs the host's pending work and prints what the panel shows.
using System;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.MVVM.DataModels;
using Luminar.Core.Documents;
using Luminar.Filters.ViewModels;
using Luminar4.Instruments.Views;
using Luminar4.RightPanel.ViewModels.TabButtons;
using Luminar4.RightPanel.ViewModels.Tabs;

namespace RightPanel.Example
{
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            var panel = host.Panel;
            // Init runs while no document is open; the document reaches the panel only through the
            // event that host.Open publishes.
            panel.Init();

            // IsChanged = true makes each filter view model built from these DTOs start
            // highlighted. In FiltersCatalog, Light is in Essentials and OldVignette is in
            // Deprecated.
            var background = new Layer { ID = 1, Name = "Background", IsRaw = true };
            background.FiltersGroup.Filters.Add(new FilterDTO { ID = 11, FilterType = FilterType.Light, IsChanged = true });
            background.FiltersGroup.Filters.Add(new FilterDTO { ID = 12, FilterType = FilterType.OldVignette, IsChanged = true });
            // The first layer passed becomes CurrentLayer, so Background (ID 1) is current and Sky
            // has no filters.
            var document = new LuminarImageDocument(background, new Layer { ID = 2, Name = "Sky" });
            host.Open(document);
            // Pending host work runs before any printing, so the output shows the panel after the
            // document was opened.
            host.Dispatcher.RunPending();

            Console.WriteLine("Buttons:");
            foreach (var button in panel.TabButtons)
            {
                // Buttons of other types print the defaults false and true, and the negative
                // widths left-align each column.
                Console.WriteLine($"  {button.GetType().Name,-28} {button.ToolTipText,-13} checked={button.IsChecked,-5} " +
                                  $"highlighted={(button as FiltersTabButtonViewModel)?.IsHighlighted ?? false,-5} " +
                                  $"visible={(button as ModifiedTabButtonViewModel)?.IsVisible ?? true}");
            }

            Console.WriteLine($"More: {string.Join(", ", panel.MenuButton.MoreContextMenuItems.Select(x => (x as MenuSelectableItem)?.Header ?? "-"))}");
            Console.WriteLine($"Current tab: {panel.CurrentViewModel.TypeName}");
            if (panel.CurrentViewModel is FiltersTabViewModel tab)
            {
                Console.WriteLine($"  layer: {tab.LayerName} (raw: {tab.IsRawLayer})");
                foreach (var filter in tab.Filters)
                {
                    // Views built by FiltersCatalog carry a BaseFilterViewModel whose model gives
                    // the filter type; any other view is cast to InstrumentView to read it.
                    var filterType = (filter.Data as BaseFilterViewModel)?.GetModel().FilterType ?? ((InstrumentView)filter).FilterType;
                    Console.WriteLine($"  filter {filterType}, highlighted={filter.Data.IsHighlighted}");
                }
            }
        }
    }
}
