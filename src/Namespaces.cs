// Helper namespaces that pages import; the classes in them that the pages call live beside this
// file, each in its own.
namespace Goodo.Utils { }
namespace Goodo_CJGL { }
namespace Welsara.Tools { }
