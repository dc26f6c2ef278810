// Namespaces that the menus' files name in using lines only.
namespace MELVILIX { }
namespace DYPayTool { }
namespace ZenviMex { }
namespace DrareDex { }
namespace CollectionUI { }
