/*
 * Namespaces that files of the game import although none of their types is left; declared here so
 * that the imports resolve.
 */
namespace SuperMemo { }
namespace UIFramework { }
namespace ClientServiceCode { }
