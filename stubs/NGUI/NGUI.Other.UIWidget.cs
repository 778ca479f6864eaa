// Stand-in for NGUI: the name NGUI.Other.UIWidget that ShopUnitDetailInfoWindow writes for UIWidget, so NGUI.Other.UIWidget.Pivot is UIWidget.Pivot.
namespace NGUI.Other
{
	public class UIWidget : global::UIWidget
	{
	}
}
