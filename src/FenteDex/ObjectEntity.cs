namespace FenteDex
{
    /// <summary>
    /// A client-side object that belongs to an entity (its master): a weapon, a mount, a pet, an
    /// effect.
    /// </summary>
    public class ObjectEntity : EntityCL
    {
        public ObjectEntity(EntityType type)
        {
            mEntityType = type;
        }

        public uint GetMasterID()
        {
            return mMasterID;
        }
    }
}
