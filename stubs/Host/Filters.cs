// Stand-in for the host editor's filters: filter models and view models, the factories, and the filters
// group base that the tabs derive from. The base raises each hook from a host event carrying its arguments.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Luminar.Core.Containers;
using Luminar.Filters.Models;
using Luminar.Filters.ViewModels;
using Prism.Events;

namespace Common.Filters.Interfaces
{
    public interface IHighlightable
    {
        bool IsHighlighted { get; }
    }

    public interface IFilterView
    {
        IHighlightable Data { get; }
    }

    public interface IFiltersFactory
    {
        IFilterView CreateFilterView(IFilterDTO filter);
    }

    public interface IEffectsFactory
    {
    }
}

namespace Luminar.Filters.Interfaces
{
    public interface IFiltersDTOFactory
    {
        List<IFilterDTO> CreateFilters(FilterGroupType group, ILayer layer);
        IFilterDTO CreateFilter(ILayer layer, FilterType filterType);
    }

    public interface IFiltersIdentifiersProvider
    {
        IList<FilterType> GetFilterIdentifiers(FilterGroupType group);
    }

    /// <summary>
    /// One small map of group to filter types serves the factories and the identifiers provider. New filters
    /// have default values.
    /// </summary>
    public class FiltersCatalog : IFiltersFactory, IEffectsFactory, IFiltersDTOFactory, IFiltersIdentifiersProvider
    {
        private static readonly Dictionary<FilterGroupType, FilterType[]> Groups = new Dictionary<FilterGroupType, FilterType[]>
        {
            [FilterGroupType.Canvas] = new[] { FilterType.Erase },
            [FilterGroupType.Essentials] = new[] { FilterType.Light, FilterType.ColorPicker, FilterType.Structure },
            [FilterGroupType.Creative] = new[] { FilterType.Sky, FilterType.Glow },
            [FilterGroupType.Portrait] = new[] { FilterType.Face, FilterType.Skin },
            [FilterGroupType.Professional] = new[] { FilterType.DodgeBurn, FilterType.Curves },
            [FilterGroupType.Deprecated] = new[] { FilterType.OldSaturation, FilterType.OldVignette }
        };

        public IList<FilterType> GetFilterIdentifiers(FilterGroupType group) =>
            Groups.TryGetValue(group, out var filterTypes) ? filterTypes : new FilterType[0];

        public List<IFilterDTO> CreateFilters(FilterGroupType group, ILayer layer) =>
            GetFilterIdentifiers(group).Select(filterType => CreateFilter(layer, filterType)).ToList();

        public IFilterDTO CreateFilter(ILayer layer, FilterType filterType) => new FilterDTO { FilterType = filterType };

        public IFilterView CreateFilterView(IFilterDTO filter)
        {
            var viewModel = new Luminar4.Filters.ViewModels.FilterViewModel(new FilterModel(filter));
            if (filter.FilterType == FilterType.ColorPicker)
                viewModel.Items.Add(new Luminar4.Filters.ViewModels.ColorPickerViewModel());

            return new FilterView(viewModel);
        }
    }
}

namespace Luminar.Filters.Models
{
    public class FilterModel
    {
        private IFilterDTO _dto;

        public FilterModel(IFilterDTO dto)
        {
            FilterType = dto.FilterType;
            _dto = dto;
        }

        public FilterType FilterType { get; }

        public IImageDocument Document { get; private set; }

        public bool IsEnabled { get; private set; }

        public void SetDocument(IImageDocument document) => Document = document;

        public void SetDTO(IFilterDTO dto) => _dto = dto;

        public IFilterDTO GetDTO() => _dto;

        public void CheckFilterEnable(IImageDocument document) => IsEnabled = document != null;
    }
}

namespace Luminar.Filters.ViewModels
{
    public class BaseFilterViewModel : ObservableItem, IHighlightable
    {
        private readonly FilterModel _model;
        private bool _isHighlighted;
        private object _dodgeBurnMask;

        public BaseFilterViewModel(FilterModel model)
        {
            _model = model;
            UpdateFilter();
        }

        public bool IsHighlighted
        {
            get => _isHighlighted;
            private set
            {
                _isHighlighted = value;
                RaisePropertyChanged();
            }
        }

        public FilterModel GetModel() => _model;

        /// <summary>
        /// Takes the filter's state from the model's DTO.
        /// </summary>
        public void UpdateFilter()
        {
            IsHighlighted = _model.GetDTO().IsChanged;
            _dodgeBurnMask = _model.GetDTO().DodgeBurnMask;
        }

        /// <summary>
        /// True, after taking the filter's state again, only when its mask differs from the one last taken.
        /// </summary>
        public bool UpdateDodgeBurnMask()
        {
            if (Equals(_dodgeBurnMask, _model.GetDTO().DodgeBurnMask))
                return false;

            UpdateFilter();
            return true;
        }
    }

    public class FilterView : IFilterView
    {
        public FilterView(IHighlightable data)
        {
            Data = data;
        }

        public IHighlightable Data { get; }
    }
}

namespace Luminar4.Filters.ViewModels
{
    public class FilterViewModel : BaseFilterViewModel
    {
        public FilterViewModel(FilterModel model) : base(model)
        {
        }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
    }

    public class ColorPickerViewModel : ObservableItem
    {
        private bool _isShowPickerChecked;

        public bool IsShowPickerChecked
        {
            get => _isShowPickerChecked;
            set
            {
                _isShowPickerChecked = value;
                RaisePropertyChanged();
            }
        }
    }
}

namespace Luminar.DAM.Infrastructure.ViewModels
{
    public class FiltersGroupChangedEvent : PubSubEvent<(uint idLayer, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter)> { }
    public class FilterUpdatedEvent : PubSubEvent<IFilterDTO> { }
    public class EffectUpdatedEvent : PubSubEvent<(uint idLayer, uint idFilter, IEffectDTO effect)> { }
    public class DodgeBurnMaskChangedEvent : PubSubEvent<uint> { }
    public class ColorPickerCommandEvent : PubSubEvent<(object dataContext, bool isShowPickerChecked)> { }

    public abstract class BaseFiltersGroupViewModel : ObservableItem
    {
        private readonly LuminarContainer _luminarContainer;
        private readonly IFiltersFactory _filtersFactory;
        private IFilterView _selectedFilter;

        protected BaseFiltersGroupViewModel(LuminarContainer container, IFiltersFactory filtersFactory, IEffectsFactory effectsFactory)
        {
            _luminarContainer = container;
            _filtersFactory = filtersFactory;
            Filters = new ObservableCollection<IFilterView>(GetDefaultFiltersViews());

            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<FiltersGroupChangedEvent>().Subscribe(e => OnFiltersGroupChanged(e.idLayer, e.filtersGroup, e.scrollToFilter), ThreadOption.UIThread);
            eventAggregator.GetEvent<FilterUpdatedEvent>().Subscribe(OnFilterUpdated, ThreadOption.UIThread);
            eventAggregator.GetEvent<EffectUpdatedEvent>().Subscribe(e => OnEffectUpdated(e.idLayer, e.idFilter, e.effect), ThreadOption.UIThread);
            eventAggregator.GetEvent<DodgeBurnMaskChangedEvent>().Subscribe(idFilter => UpdateDodgeBurnFilterMask(idFilter), ThreadOption.UIThread);
        }

        public ObservableCollection<IFilterView> Filters { get; }

        public IFilterView SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                _selectedFilter = value;
                RaisePropertyChanged();
            }
        }

        private IEnumerable<BaseFilterViewModel> FilterViewModels => Filters.Select(x => x.Data).OfType<BaseFilterViewModel>();

        protected void ReinitFilters(IEnumerable<IFilterDTO> filters, ILayer currentLayer)
        {
            Filters.Clear();
            foreach (var filterView in GenerateFilterViews(filters, currentLayer))
                Filters.Add(filterView);

            SelectDefaultFilter();
        }

        protected IEnumerable<IFilterView> CreateFilterViews(IEnumerable<IFilterDTO> filters, ILayer currentLayer) =>
            filters.Select(_filtersFactory.CreateFilterView).ToList();

        protected void SubscribeToColorPickerCommands() =>
            EventContainer.EventInstance.EventAggregator.GetEvent<ColorPickerCommandEvent>().Subscribe(command =>
            {
                if (IsDevelopViewModel(command.dataContext))
                    SetIsShowPickerChecked((BaseFilterViewModel)command.dataContext, command.isShowPickerChecked);
            }, ThreadOption.UIThread);

        /// <summary>
        /// Only a change of the current layer's group rebinds the filter views.
        /// </summary>
        protected virtual void OnFiltersGroupChanged(uint idLayer, IFiltersGroupDTO filtersGroup, IFilterDTO scrollToFilter)
        {
            if (idLayer == _luminarContainer.CurrentImageDocument?.CurrentLayer?.ID)
                InitFilters(filtersGroup, null);
        }

        protected virtual void OnFilterUpdated(IFilterDTO filter)
        {
            foreach (var viewModel in FilterViewModels.Where(x => x.GetModel().FilterType == filter.FilterType))
            {
                viewModel.GetModel().SetDTO(filter);
                viewModel.UpdateFilter();
            }
        }

        protected virtual void OnEffectUpdated(uint idLayer, uint idFilter, IEffectDTO effect)
        {
            foreach (var viewModel in FilterViewModels.Where(x => x.GetModel().GetDTO().ID == idFilter))
                viewModel.UpdateFilter();
        }

        protected virtual bool UpdateDodgeBurnFilterMask(uint idFilter) =>
            FilterViewModels.FirstOrDefault(x => x.GetModel().GetDTO().ID == idFilter)?.UpdateDodgeBurnMask() ?? false;

        protected virtual bool IsDevelopViewModel(object dataContext) => false;

        protected virtual void SetIsShowPickerChecked(BaseFilterViewModel vm, bool isShowPickerChecked)
        {
        }

        protected abstract List<IFilterView> GetDefaultFiltersViews();

        protected abstract void InitFilters(IFiltersGroupDTO filtersGroup, ILayer currentLayer);

        protected abstract void SelectDefaultFilter();

        protected abstract IEnumerable<IFilterView> GenerateFilterViews(IEnumerable<IFilterDTO> filters, ILayer currentLayer = null);
    }
}
