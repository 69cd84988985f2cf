// Stand-in for namespaces of outside kits that files import and use nothing from (Stores,
// UnityEngine.Purchasing, GoogleMobileAds.Api, Cross.Android.Future, ZPacket, Scripts.Basis,
// Garnorex.Common, Belbedor.Utility): C# knows a namespace only by a type in it, so each holds one empty type.
namespace Stores { static class Imported { } }
namespace UnityEngine.Purchasing { static class Imported { } }
namespace GoogleMobileAds.Api { static class Imported { } }
namespace Cross.Android.Future { static class Imported { } }
namespace ZPacket { static class Imported { } }
namespace Scripts.Basis { static class Imported { } }
namespace Garnorex.Common { static class Imported { } }
namespace Belbedor.Utility { static class Imported { } }
