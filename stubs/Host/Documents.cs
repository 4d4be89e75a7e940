// Stand-in for the host editor's documents, layers and filter data: plain holders that the host fills.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    public interface ILayer
    {
        uint ID { get; }
        string Name { get; }
        bool IsRaw { get; }
        IFiltersGroupDTO FiltersGroup { get; }
    }

    public interface IImageDocument
    {
        Guid Guid { get; }
        ILayer CurrentLayer { get; }
        CancellationToken CancellationToken { get; }
    }

    public class Layer : ILayer
    {
        public uint ID { get; set; }
        public string Name { get; set; }
        public bool IsRaw { get; set; }
        public IFiltersGroupDTO FiltersGroup { get; set; } = new FiltersGroupDTO();
    }
}

namespace Common.Core.Interfaces.Filters
{
    public interface IFilterDTO
    {
        uint ID { get; }
        FilterType FilterType { get; }

        /// <summary>
        /// True once the filter's values differ from its defaults; its view is then highlighted.
        /// </summary>
        bool IsChanged { get; }

        object DodgeBurnMask { get; }
    }

    public interface IFiltersGroupDTO
    {
        IList<IFilterDTO> Filters { get; }
        IEnumerable<IFilterDTO> GetFiltersWithSubFilters();
    }

    public interface IEffectDTO
    {
    }

    public class FilterDTO : IFilterDTO
    {
        public uint ID { get; set; }
        public FilterType FilterType { get; set; }
        public bool IsChanged { get; set; }
        public object DodgeBurnMask { get; set; }
    }

    public class FiltersGroupDTO : IFiltersGroupDTO
    {
        public IList<IFilterDTO> Filters { get; } = new List<IFilterDTO>();

        /// <summary>
        /// The stand-in's filters have no sub-filters.
        /// </summary>
        public IEnumerable<IFilterDTO> GetFiltersWithSubFilters() => Filters;
    }
}

namespace Luminar.Core.Documents
{
    public interface ILuminarImageDocument : IImageDocument
    {
        ObservableCollection<ILayer> Layers { get; }
    }

    /// <summary>
    /// The first layer is current; closing the document cancels its token.
    /// </summary>
    public class LuminarImageDocument : ILuminarImageDocument
    {
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public LuminarImageDocument(params ILayer[] layers)
        {
            Layers = new ObservableCollection<ILayer>(layers);
            CurrentLayer = layers.FirstOrDefault();
        }

        public Guid Guid { get; } = Guid.NewGuid();
        public ILayer CurrentLayer { get; set; }
        public CancellationToken CancellationToken => _cancellation.Token;
        public ObservableCollection<ILayer> Layers { get; }

        public void Close() => _cancellation.Cancel();
    }
}

namespace Common.Core.DataModels.Parameters
{
    public class LayerNameChangedParameters
    {
        public LayerNameChangedParameters(uint layerId)
        {
            LayerId = layerId;
        }

        public uint LayerId { get; }
    }
}
