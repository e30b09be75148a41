// Stand-in for the maker's accounting system (not available): the voucher operation kinds the library names.
namespace JalnovoAccModel
{
    public enum OperationType : byte { ReceiveFromBuySanad = 1 }
}
