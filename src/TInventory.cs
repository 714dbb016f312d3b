// TInventory and INVENTORY.TInventory are one enum; files that name it without INVENTORY get it
// through this alias.
global using TInventory = INVENTORY.TInventory;
