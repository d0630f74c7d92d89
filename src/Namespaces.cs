// Files of the game name these namespaces in `using` directives, while no type of theirs is used;
// an empty declaration is enough for the directives to resolve.
namespace Norbevex.Foundation.Base.Entities { }
namespace Norbevex.Foundation.DesignPattern.Selections { }
namespace Norbevex.Foundation.Extensions { }
namespace Norbevex.Foundation.Unity.Broadcasters { }
namespace Norbevex.Foundation.Unity.Utilities { }
namespace Norbevex.Foundation.Unity.services { }
namespace Raltevo.Gameplay.Presenters { }
namespace Solitaire.Core { }
namespace Solitaire.Logic { }
namespace Solitaire.Utiltiy.Unity { }
namespace Presenter { }
