/*
 * Declares a factory that builds the list of tab button view models.
 */
using Luminar4.RightPanel.ViewModels.TabButtons;
using System.Collections.Generic;

namespace Luminar4.RightPanel.Factories
{
    public interface IFiltersTabsFactory
    {
        List<ITabButtonViewModel> CrateTabButtons();
    }
}
