namespace Inventory.Entity.InventoryORM { }
