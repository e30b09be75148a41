// Stand-in for the maker's accounting system (not available): namespaces the library imports.
namespace JalnovoAcc.Model { }
namespace JalnovoAcc.Data { }
namespace JalnovoAccData { }
namespace JalnovoAccModel { }
namespace JalnovoDataAccess { }
namespace ArgessAcc.Components { }
namespace ArgessAccModel { }
namespace ArgessAccData { }
