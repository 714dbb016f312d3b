using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// A pet's model as an object entity. LoadCompleteEvent is called at the first update once the
    /// model is there; IsUpdate false stops the entity's own updates.
    /// </summary>
    public class PetEntity : ObjectEntity
    {
        public delegate void LoadComplete();

        public LoadComplete LoadCompleteEvent;
        public bool IsUpdate = true;

        public PetEntity() : base(EntityType.Pet)
        {
        }

        public EntitySheet GetEntitySheet()
        {
            return mSheet;
        }

        public override void OnUpdate(float deltaTime)
        {
            if (LoadCompleteEvent != null && mInstance != null && mInstance.InstanceObject != null)
            {
                LoadCompleteEvent();
            }
            if (IsUpdate)
            {
                base.OnUpdate(deltaTime);
            }
        }
    }
}
