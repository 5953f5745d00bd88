/*
 * Namespaces the game imports with `using` but whose types are not part of this source; declared
 * here so the imports resolve.
 */
namespace ClientCore.Request.HTTP { }
namespace TableConfig { }
namespace ProtoMessage { }
namespace Config { }
namespace Game.Network { }
