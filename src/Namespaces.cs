// Helper namespaces that pages import and call nothing of.
namespace Goodo.Utils { }
namespace Goodo_CJGL { }
