// Stand-in for the MaterialDesignThemes package, which the registry here does not serve: PackIcon
// draws the icon of its Kind at its Width and Height, with simple outline geometries of this
// project's own for the kinds OBS_ACTION uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf;

public enum PackIconKind
{
    PencilOutline,
    DeleteOutline,
    PlayOutline
}

public class PackIcon : Control
{
    /// <summary>
    /// Outlines on a 24 x 24 grid.
    /// </summary>
    private static readonly Dictionary<PackIconKind, Geometry> Geometries = new()
    {
        [PackIconKind.PencilOutline] = Geometry.Parse("M4,20 L4,16 L15,5 L19,9 L8,20 Z M13,7 L17,11"),
        [PackIconKind.DeleteOutline] = Geometry.Parse("M5,7 L19,7 M9,7 L9,4 L15,4 L15,7 M7,7 L8,20 L16,20 L17,7 M10,10 L10,17 M14,10 L14,17"),
        [PackIconKind.PlayOutline] = Geometry.Parse("M8,5 L19,12 L8,19 Z")
    };

    public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
        nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
        new FrameworkPropertyMetadata(PackIconKind.PencilOutline, FrameworkPropertyMetadataOptions.AffectsRender));

    public PackIconKind Kind
    {
        get => (PackIconKind)GetValue(KindProperty);
        set => SetValue(KindProperty, value);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        drawingContext.PushTransform(new ScaleTransform(ActualWidth / 24, ActualHeight / 24));
        drawingContext.DrawGeometry(null, new Pen(Foreground ?? Brushes.Black, 2), Geometries[Kind]);
        drawingContext.Pop();
    }
}
