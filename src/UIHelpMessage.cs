/*
 * Cycles the attached UIStringController through HelpMessageIDs, switching to the next message
 * each time more than five seconds have passed.
 */
using UnityEngine;

[RequireComponent(typeof(UIStringController))]
public class UIHelpMessage : MonoBehaviour
{
	public int[] HelpMessageIDs;

	UIStringController selfString;

	readonly float refreshTime = 5;
	float elapsedTime;

	int maxIndex;
	/// <summary>
	/// Starting at -1 means the first switch, five seconds after start, shows index 0.
	/// </summary>
	int index = -1;

	void Awake()
	{
		selfString = GetComponent<UIStringController>();

		maxIndex = HelpMessageIDs.Length - 1;
	}

	void Update()
	{
		elapsedTime += Time.deltaTime;
		if (elapsedTime > refreshTime)
		{
			index++;
			// Wraps past the last index, so with three IDs the order is 0, 1, 2, 0.
			index = index > maxIndex ? 0 : index;

			int messageID = HelpMessageIDs[index];
			selfString.ChangeStringID(messageID);
			elapsedTime = 0;
		}
	}

	void OnEnable()
	{
		// Re-enabling restarts the five-second timer but keeps the index, so the cycle resumes
		// where it stopped.
		elapsedTime = 0;
	}
}
