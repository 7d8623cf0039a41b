/*
 * On each left click, casts a ray through the UI camera and, if that hits no UI-tagged collider, a
 * second ray through the main camera looking for Ground. It shows BattleUIManger's note unless the
 * hit is this object.
 */
using UnityEngine;

public class ReminderLabel : MonoBehaviour
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0)) 
        {
            Fun();
        }
    }

    void Fun()
    {
        Ray ray = MainController.f_instance.UI_Camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

		if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.CompareTag("UI"))
		{
			// UI hits are matched by name, ground hits by object identity.
			if (!hit.collider.transform.name.Equals(this.name))
			{
				BattleUIManger.GetInst().ShowTimiNote();
			}
		}
		else
		{
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000.0f) && hit.collider.gameObject.CompareTag("Ground"))
			{
				if (hit.collider.gameObject != this.gameObject)
					BattleUIManger.GetInst().ShowTimiNote();
			}
		}
    }
}
