// Namespaces that the game's files name only in a `using` line and use nothing from: declared empty.
// Compiled into the game itself (an empty namespace does not cross an assembly).
namespace UnityEngine.Profiling { }
namespace CodeStage.AntiCheat.Storage { }
namespace CodeStage.AntiCheat.Common { }
namespace RobinTheilade { }
namespace RobinTheilade.UnityFramework { }
namespace UnityEngine.UI { }
namespace DG.Tweening { }
namespace LitJson { }
namespace Boomlagoon.JSON { }
namespace ccU3DEngine { }
namespace DataTable { }
namespace DataTools { }
namespace ExternalPropertyAttributes { }
namespace JsonFx.Json { }
namespace PELTARO.JsonTool { }
namespace Prime31 { }
namespace RektTransform { }
namespace SimpleJSON { }
namespace Spine.Unity { }
namespace Parse { }
namespace HedgehogTeam.EasyTouch { }
namespace RealYou { }
namespace Brarevel { }
namespace OfflineNotifications { }
