using UnityEngine;
using FenteDex;

/// <summary>
/// A touch on the scene (not on a window): on an entity it selects it (talk or attack), on the
/// ground it walks the user there.
/// </summary>
public class PickManager
{
    private bool mPressed;

    /// <summary>
    /// Runs every other frame, so a touch counts when it is found lifted since the last run.
    /// </summary>
    public void OnUpdate()
    {
        bool released = mPressed && !Input.GetMouseButton(0);
        mPressed = Input.GetMouseButton(0);
        if (!released || UICamera.hoveredObject != null || Camera.main == null)
        {
            return;
        }
        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000.0f, ~0))
        {
            return;
        }
        EntityCL[] entities = Singleton<EntityManager>.GetInstance().entityList;
        for (int i = 1; i < entities.Length; ++i)
        {
            EntityCL entity = entities[i];
            if (entity != null && entity.GetInstance() != null && entity.GetInstance().InstanceObject == hit.collider.gameObject)
            {
                Singleton<UserController>.GetInstance().ProcessTarget((byte)i);
                return;
            }
        }
        AIController.GetInstance().MoveToPosByAI(hit.point);
    }
}
