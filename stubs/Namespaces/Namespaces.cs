// Stand-in for outside namespaces that files name in a using and take no type from: live (SkipButton, UiActWindow), SMVC.View and SMVC.Context (GameManager.InterruptSave), GameDataEditor (UiSortiePrepareWindow). A namespace reaches another assembly only through a type, so each holds an empty internal one.
namespace live
{
	internal static class NamespaceMark { }
}

namespace SMVC.View
{
	internal static class NamespaceMark { }
}

namespace SMVC.Context
{
	internal static class NamespaceMark { }
}

namespace GameDataEditor
{
	internal static class NamespaceMark { }
}
