// Stand-in for the client program's framework: namespaces that the project's files import and need
// nothing from. Linked as source into the parts that import them.
namespace Sherpa.BSTier {}
namespace Sherpa.DataTier {}
namespace Sherpa.SherpaDataTier {}
namespace Sherpa.Client.BaseClasses {}
namespace Welbeto.Utilities {}
namespace Welbeto.Security {}
namespace Welbeto.Config {}
namespace Welbeto.WelbetoTypes {}
namespace Welbeto.Addins.SherpaUI {}
