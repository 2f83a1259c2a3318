// Stand-in for Syncfusion.Maui.DataSource (not served here): only the members RestaurantMAUI calls.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Syncfusion.Maui.DataSource.Extensions;

namespace Syncfusion.Maui.DataSource
{
    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
    }

    /// <summary>Filters and groups a source; DisplayItems holds, per group in ascending key order,
    /// a GroupResult followed by the group's items. It is recomputed (new instances) only on Refresh.</summary>
    public class DataSource
    {
        IEnumerable source;
        IReadOnlyList<object> displayItems = Array.Empty<object>();

        public DataSource() => GroupDescriptors.CollectionChanged += (s, e) => Refresh();

        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new();
        public Predicate<object> Filter { get; set; }
        public IReadOnlyList<object> DisplayItems => displayItems;
        public event EventHandler DisplayItemsChanged;

        public IEnumerable Source
        {
            get => source;
            set
            {
                if (source is INotifyCollectionChanged old) old.CollectionChanged -= SourceChanged;
                source = value;
                if (source is INotifyCollectionChanged now) now.CollectionChanged += SourceChanged;
                Refresh();
            }
        }

        void SourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        public void RefreshFilter() => Refresh();

        public void Refresh()
        {
            var items = (source ?? Array.Empty<object>()).Cast<object>().Where(i => Filter == null || Filter(i)).ToList();
            // Only the first descriptor is read, so groups are one level deep; Syncfusion's
            // DataSource nests one level per group descriptor.
            var name = GroupDescriptors.FirstOrDefault()?.PropertyName;
            if (name == null)
                displayItems = items;
            else
            {
                var grouped = new List<object>();
                foreach (var g in items.GroupBy(i => i?.GetType().GetProperty(name)?.GetValue(i)).OrderBy(g => g.Key, Comparer<object>.Default))
                {
                    grouped.Add(new GroupResult(g.Key, g.ToList()));
                    grouped.AddRange(g);
                }
                displayItems = grouped;
            }
            DisplayItemsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Syncfusion.Maui.DataSource.Extensions
{
    public class GroupResult
    {
        public GroupResult(object key, IEnumerable items) { Key = key; Items = items; }
        public object Key { get; }
        public IEnumerable Items { get; }
    }

    public static class FunctionalExtensions
    {
        public static List<T> ToList<T>(this IEnumerable source) => new List<T>(source.Cast<T>());

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }
    }
}
