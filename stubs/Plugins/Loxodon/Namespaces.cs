// Stand-in for the Loxodon Framework namespaces that src/ imports without using any of their types
// (views, data binding, networking, requests, the framework root).
namespace Loxodon.Framework { }

namespace Loxodon.Framework.Views { }

namespace Loxodon.Framework.Binding { }

namespace Loxodon.Framework.Binding.Contexts { }

namespace Loxodon.Framework.Net { }

namespace Loxodon.Framework.Requests { }
