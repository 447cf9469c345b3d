// Stand-ins for outside namespaces that the game imports and uses nothing from: the HOTween
// tweening library and Unity's UI module.
namespace Holoville.HOTween { }
namespace UnityEngine.UI { }
