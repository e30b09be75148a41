// Stand-in for the maker's common library (not available): namespaces the library imports.
namespace DORSANEX.CommonLibrary.Data { }
namespace DORSANEX.Library { }
namespace Dorsanex.Data { }
namespace DPA.SqlDAL { }
