/*
 * Essentials filters tab: passes FilterGroupType.Essentials to the shared tab base and subscribes
 * to color picker commands when constructed. The two overrides tell the base which data context
 * counts as a color picker filter, only while this tab is selected, and set the picker toggle on a
 * filter's first ColorPickerViewModel.
 */
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Luminar.Core.Containers;
using Luminar.Filters.Interfaces;
using Luminar.Filters.ViewModels;

namespace Luminar4.RightPanel.ViewModels.Tabs
{
    public class EssentialsFiltersTabViewModel : FiltersTabViewModel
    {
        #region Constructor

        public EssentialsFiltersTabViewModel(
            LuminarContainer container,
            IFiltersDTOFactory filtersDTOFactory,
            IFiltersFactory filtersFactory,
            IEffectsFactory effectsFactory
        ) : base(
            container,
            filtersDTOFactory,
            filtersFactory,
            effectsFactory,
            FilterGroupType.Essentials
        )
        {
            SubscribeToColorPickerCommands();
        }

        #endregion

        #region [  Color Picker Commands Subscribe  ]

        protected override bool IsDevelopViewModel(object dataContext)
        {
            // Unselected tabs and filters of any other type give false, so filters shown on other
            // tabs are not matched.
            return
                IsSelected &&
                dataContext is BaseFilterViewModel filter &&
                filter.GetModel().FilterType == FilterType.ColorPicker;
        }

        protected override void SetIsShowPickerChecked(BaseFilterViewModel vm, bool isShowPickerChecked)
        {
            if (vm is Luminar4.Filters.ViewModels.FilterViewModel devVm)
            {
                // Other filter view model types, and filters with no picker item, are left
                // unchanged.
                var colorPickerVM = devVm.Items.OfType<Luminar4.Filters.ViewModels.ColorPickerViewModel>().FirstOrDefault();
                if (colorPickerVM != null)
                {
                    colorPickerVM.IsShowPickerChecked = isShowPickerChecked;
                }
            }
        }

        #endregion
    }
}
