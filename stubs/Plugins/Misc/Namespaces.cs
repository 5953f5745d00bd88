// Stand-ins for libraries whose namespaces src/ imports without using any of their types:
// RVO (crowd avoidance), Security.RSA, TagLog (logging), ClientCore.I18N (localisation), SimpleJson.Reflection,
// Ionic.Zlib (compression) and Selderix.Audio (the sound library; its SoundManager is in ClientCore).
namespace RVO { }

namespace Security.RSA { }

namespace TagLog { }

namespace ClientCore.I18N { }

namespace SimpleJson.Reflection { }

namespace Ionic.Zlib { }

namespace Selderix.Audio { }
