// Stand-in for Syncfusion.Maui.ListView (not served here): only the members RestaurantMAUI calls.
using System.Collections;
using Syncfusion.Maui.DataSource.Extensions;
using DS = Syncfusion.Maui.DataSource.DataSource;

namespace Syncfusion.Maui.ListView;

public class ItemsLayout { }
public class GridLayout : ItemsLayout { public int SpanCount { get; set; } }

[Flags] public enum DragStartMode { None = 0, OnHold = 1, OnDragIndicator = 2 }
public enum DragAction { Start, Dragging, Drop }

public class ItemTappedEventArgs : EventArgs { public object DataItem { get; init; } }
public class ScrollStateChangedEventArgs : EventArgs { }
public class SwipeStartingEventArgs : EventArgs { public object DataItem { get; init; } }
public class SwipeEndedEventArgs : EventArgs { public object DataItem { get; init; } }
public class ItemDraggingEventArgs : EventArgs
{
    public DragAction Action { get; init; }
    public int OldIndex { get; init; }
    public int NewIndex { get; init; }
    public object DataItem { get; init; }
}

/// <summary>Shows one child view per DataSource.DisplayItems entry (group headers from GroupHeaderTemplate,
/// items from ItemTemplate) in a VerticalStackLayout; the gesture methods play a user's finger.</summary>
public class SfListView : ContentView
{
    static BindableProperty Prop<T>(string name, T value = default, BindableProperty.BindingPropertyChangedDelegate changed = null) =>
        BindableProperty.Create(name, typeof(T), typeof(SfListView), value, propertyChanged: changed);
    static readonly BindableProperty.BindingPropertyChangedDelegate Rerender = (b, o, n) => ((SfListView)b).Render();

    public static readonly BindableProperty ItemsSourceProperty = Prop<object>(nameof(ItemsSource), null, (b, o, n) => ((SfListView)b).DataSource.Source = n as IEnumerable);
    public static readonly BindableProperty ItemTemplateProperty = Prop<DataTemplate>(nameof(ItemTemplate), null, Rerender);
    public static readonly BindableProperty GroupHeaderTemplateProperty = Prop<DataTemplate>(nameof(GroupHeaderTemplate), null, Rerender);
    public static readonly BindableProperty StartSwipeTemplateProperty = Prop<DataTemplate>(nameof(StartSwipeTemplate), null, Rerender);
    public static readonly BindableProperty ItemsLayoutProperty = Prop<ItemsLayout>(nameof(ItemsLayout));
    public static readonly BindableProperty AllowSwipingProperty = Prop(nameof(AllowSwiping), false);
    public static readonly BindableProperty SwipeOffsetProperty = Prop(nameof(SwipeOffset), 0d);
    public static readonly BindableProperty DragStartModeProperty = Prop(nameof(DragStartMode), DragStartMode.None);
    public static readonly BindableProperty DataSourceProperty = Prop<DS>(nameof(DataSource), null, (b, o, n) => ((SfListView)b).OnDataSource((DS)o, (DS)n));

    readonly VerticalStackLayout panel = new();
    object swiped;

    public SfListView()
    {
        Content = panel;
        DataSource = new DS();
    }

    public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
    public DataTemplate StartSwipeTemplate { get => (DataTemplate)GetValue(StartSwipeTemplateProperty); set => SetValue(StartSwipeTemplateProperty, value); }
    public ItemsLayout ItemsLayout { get => (ItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
    public bool AllowSwiping { get => (bool)GetValue(AllowSwipingProperty); set => SetValue(AllowSwipingProperty, value); }
    public double SwipeOffset { get => (double)GetValue(SwipeOffsetProperty); set => SetValue(SwipeOffsetProperty, value); }
    public DragStartMode DragStartMode { get => (DragStartMode)GetValue(DragStartModeProperty); set => SetValue(DragStartModeProperty, value); }
    public DS DataSource { get => (DS)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }

    public event EventHandler<ItemTappedEventArgs> ItemTapped;
    public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
    public event EventHandler<SwipeStartingEventArgs> SwipeStarting;
    public event EventHandler<SwipeEndedEventArgs> SwipeEnded;
    public event EventHandler<ItemDraggingEventArgs> ItemDragging;

    void OnDataSource(DS old, DS now)
    {
        if (old != null) old.DisplayItemsChanged -= OnDisplayItemsChanged;
        now.DisplayItemsChanged += OnDisplayItemsChanged;
        now.Source = ItemsSource as IEnumerable;
    }

    void OnDisplayItemsChanged(object sender, EventArgs e) => Render();

    static View Make(DataTemplate template, object item)
    {
        var view = template?.LoadTemplate == null ? null : template.CreateContent() as View;
        if (view != null) view.BindingContext = item;
        return view;
    }

    // Rebuilds the children: one view per display item, plus the swipe view after the swiped item.
    void Render()
    {
        if (DataSource == null) return;
        // As on the phone, a list view is changed only on the UI thread; from another thread it throws.
        if (Dispatcher.IsDispatchRequired) throw new InvalidOperationException("Only the UI thread can change a list view.");
        panel.Clear();
        foreach (var item in DataSource.DisplayItems)
        {
            if (item is GroupResult)
            {
                if (Make(GroupHeaderTemplate, item) is View header) panel.Add(header);
                continue;
            }
            panel.Add(Make(ItemTemplate, item) ?? new ContentView { BindingContext = item });
            if (item == swiped && Make(StartSwipeTemplate, item) is View swipe) panel.Add(swipe);
        }
    }

    public void ResetSwipeItem()
    {
        if (swiped == null) return;
        swiped = null;
        Render();
    }

    // Gestures, by index into DataSource.DisplayItems.
    public void TapItem(int index)
    {
        var item = DataSource.DisplayItems[index];
        if (item is GroupResult) return;
        ResetSwipeItem();
        ItemTapped?.Invoke(this, new ItemTappedEventArgs { DataItem = item });
    }

    public void SwipeItem(int index)
    {
        var item = DataSource.DisplayItems[index];
        if (!AllowSwiping || item is GroupResult) return;
        // SwipeStarting is raised with no way to cancel, unlike Syncfusion's list view, whose
        // handler can cancel the swipe.
        SwipeStarting?.Invoke(this, new SwipeStartingEventArgs { DataItem = item });
        SwipeEnded?.Invoke(this, new SwipeEndedEventArgs { DataItem = item });
        swiped = item;
        Render();
    }

    public void DragItem(int oldIndex, int newIndex)
    {
        if (DragStartMode == DragStartMode.None) return;
        var item = DataSource.DisplayItems[oldIndex];
        // Only a Drop is raised; Syncfusion's list view also raises Start and Dragging as the
        // finger moves.
        ItemDragging?.Invoke(this, new ItemDraggingEventArgs { Action = DragAction.Drop, OldIndex = oldIndex, NewIndex = newIndex, DataItem = item });
        DataSource.Refresh();
    }

    public void Scroll() => ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs());
}
