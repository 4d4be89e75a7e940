// Stand-in for the host editor's analytics: nothing leaves the machine; Analytics records what is sent.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using Prism.Events;

namespace Common.Infrastructure.Logics.Special
{
    public enum AnalyticsEventsEnum
    {
        RPHistoryClick,
        AggregatedData
    }
}

namespace Common.Web.Helpers
{
    public static class Analytics
    {
        public static List<(AnalyticsEventsEnum analyticsEvent, object properties, string label)> Sent { get; } =
            new List<(AnalyticsEventsEnum, object, string)>();

        public static Task SendAsync(AnalyticsEventsEnum analyticsEvent, object properties, string label)
        {
            Sent.Add((analyticsEvent, properties, label));
            return Task.CompletedTask;
        }
    }
}

namespace Common.Infrastructure.Logics
{
    public interface IAnalyticsDataProvider<out T>
    {
        T GetData();
    }

    /// <summary>
    /// On each registered event, takes the provider's data and sends it, labelled with the event's name.
    /// </summary>
    public class AnalyticsEventsAggregator<T>
    {
        private readonly IAnalyticsDataProvider<T> _provider;
        private readonly IEventAggregator _eventAggregator;

        public AnalyticsEventsAggregator(IAnalyticsDataProvider<T> provider, IEventAggregator eventAggregator)
        {
            _provider = provider;
            _eventAggregator = eventAggregator;
        }

        public void RegisterEvent<TEvent>() where TEvent : PubSubEvent, new() =>
            _eventAggregator.GetEvent<TEvent>().Subscribe(() => Send(typeof(TEvent).Name), ThreadOption.UIThread);

        public void RegisterEvent<TEvent, TPayload>() where TEvent : PubSubEvent<TPayload>, new() =>
            _eventAggregator.GetEvent<TEvent>().Subscribe(payload => Send(typeof(TEvent).Name), ThreadOption.UIThread);

        private void Send(string eventName)
        {
            var data = _provider.GetData();
            if (data != null)
                Analytics.SendAsync(AnalyticsEventsEnum.AggregatedData, data, eventName);
        }
    }
}

namespace Luminar.Filters.Models
{
    public class DocumentValueSaver
    {
        public Guid? CurrentDocumentGuid { get; private set; }

        public void SaveCurrentDocumentGuid(Guid? documentGuid) => CurrentDocumentGuid = documentGuid;
    }

    public class FilterValuesSaver : DocumentValueSaver
    {
    }

    public class QuickCompareValueSaver : DocumentValueSaver
    {
    }

    public class FilterValuesProvider : Common.Infrastructure.Logics.IAnalyticsDataProvider<(string eventName, Dictionary<string, string> properties)?>
    {
        private readonly FilterValuesSaver _saver;

        public FilterValuesProvider(FilterValuesSaver saver)
        {
            _saver = saver;
        }

        public (string eventName, Dictionary<string, string> properties)? GetData()
        {
            if (_saver.CurrentDocumentGuid == null)
                return null;

            return ("FilterValues", new Dictionary<string, string> { ["document"] = _saver.CurrentDocumentGuid.ToString() });
        }
    }

    public class QuickCompareDataProvider : Common.Infrastructure.Logics.IAnalyticsDataProvider<object>
    {
        private readonly QuickCompareValueSaver _saver;

        public QuickCompareDataProvider(QuickCompareValueSaver saver)
        {
            _saver = saver;
        }

        public object GetData() => _saver.CurrentDocumentGuid;
    }
}
