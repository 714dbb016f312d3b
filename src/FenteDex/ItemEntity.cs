namespace FenteDex
{
    /// <summary>
    /// An item lying on the ground.
    /// </summary>
    public class ItemEntity : EntityCL
    {
        public ItemEntity()
        {
            mEntityType = EntityType.Item;
        }

        public override bool NeedShowName()
        {
            return true;
        }
    }
}
