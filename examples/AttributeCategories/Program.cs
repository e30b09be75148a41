// Stores two attribute categories and prints the categories the database holds.
using Inventory.Data;
using Inventory.Entity;

// HHmmss gives six digits of local time, so at 14:05:09 the numbers become C140509 and S140509. A
// run at the same second on any day repeats them.
string suffix = DateTime.Now.ToString("HHmmss");
// Only AttributeDasteNo and AttributeDasteTitle are set. AttributeDasteID, GAttributeDasteID and
// GCompanyID stay at their defaults in the object passed to Insert.
AttributeDasteDAL.Insert(new AttributeDasteModel { AttributeDasteNo = "C" + suffix, AttributeDasteTitle = "Colour" });
AttributeDasteDAL.Insert(new AttributeDasteModel { AttributeDasteNo = "S" + suffix, AttributeDasteTitle = "Size" });

// Pads the ID right-aligned to 4 columns and the number left-aligned to 10.
foreach (AttributeDasteModel daste in AttributeDasteDAL.SelectAll())
    Console.WriteLine($"{daste.AttributeDasteID,4}  {daste.AttributeDasteNo,-10} {daste.AttributeDasteTitle}  {daste.GAttributeDasteID}");
