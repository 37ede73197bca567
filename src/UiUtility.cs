/*
 * Attaches prefab-based UI helpers as children of a target: a border slightly larger than it, a
 * mouse blocker, and a large click catcher that turns right clicks into Escape key events.
 */
using UnityEngine;

public class UiUtility : MonoBehaviour
{
	public const float k_borderPadding = 0.0625f;

	public static void AddBackgroundBorder(GameObject target, bool addMouseBlocker, bool addClickToCloser)
	{
		GameObject newBackgroundBorder = (GameObject)Instantiate(Resources.Load("Prefabs/UI/BackgroundBorder"));
		// The border is scaled before parenting, adding the padding to the target's x and y
		// scales.
		newBackgroundBorder.transform.localScale = new Vector3(target.transform.localScale.x + k_borderPadding,  target.transform.localScale.y + k_borderPadding, target.transform.localScale.z);
		newBackgroundBorder.transform.parent = target.transform;
		newBackgroundBorder.transform.localPosition = new Vector3(0, 0, 0.1f);

		// A border added to a hidden target starts hidden to match it.
		if (!target.GetComponent<Renderer>().enabled)
			newBackgroundBorder.GetComponent<Renderer>().enabled = false;

		if (addMouseBlocker)
			AddMouseBlocker(newBackgroundBorder);

		if (addClickToCloser)
			AddMouseClickToCloseCatcher(newBackgroundBorder);
	}

	public static void AddMouseBlocker(GameObject target)
	{
		GameObject newMouseBlocker = (GameObject)Instantiate(Resources.Load("Prefabs/UI/MouseBlocker"));
		newMouseBlocker.transform.parent = target.transform;
		newMouseBlocker.transform.localScale = new Vector3(1, 1, 1);
		newMouseBlocker.transform.localPosition = new Vector3(0, 0, 0.1f);
	}

	public static void AddMouseClickToCloseCatcher(GameObject target)
	{
		GameObject newClickToCloseCatcher = (GameObject)Instantiate(Resources.Load("Prefabs/UI/ClickToCloseCatcher"));
		MouseReceiver mouseReceiver = newClickToCloseCatcher.GetComponent<MouseReceiver>();

		newClickToCloseCatcher.transform.parent = target.transform;
		// Scaled to 200 by 200 so clicks well outside the target still land on it.
		newClickToCloseCatcher.transform.localScale = new Vector3(200, 200, 1);
		newClickToCloseCatcher.transform.localPosition = new Vector3(0, 0, 0.2f);

		mouseReceiver.RegisterOnMouseClick(ClickToCloseDelegate);
	}

	public static void ClickToCloseDelegate(MouseReceiver receiver, Event clickEvent)
	{
		// With a confirmation or wait request on top of the input stack, clicks are ignored;
		// otherwise button 1 queues Escape.
		if (InputManager.TopInputRequester() is ConfirmationRequest)
			return;

		if (InputManager.TopInputRequester() is WaitRequest)
			return;

		if (clickEvent.button == 1)
			InputManager.AddKeyEvent(KeyCode.Escape);
	}
}
