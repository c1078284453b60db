/*
 * Keeps a row of UI buttons and a caption text in step: Enter disables only the button at the
 * given index, enables every other one and shows the matching caption, while FreezeAllButtons
 * disables them all. On Start the parent constraint is tied to the main camera.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using UnityEngine.Animations;

public class EventManager : MonoBehaviour
{
    public string[] captions;
    public ParentConstraint pc;

    public Transform captionTransform;
    public TMP_Text captionText;

    public Button[] buttons;

    public void FreezeAllButtons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }
    }

    private void Enter(int enterIndex)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            
            Debug.Log(enterIndex);
            if(i==enterIndex)
            {
                buttons[i].interactable = false;
            }
            else
            {
                buttons[i].interactable = true;
            }
        }
        // captions needs an entry for every index Enter receives, or this indexing throws.
        captionText.text = captions[enterIndex];
    }

    private void Start()
    {
        ConstraintSource constraint = new ConstraintSource();
        constraint.sourceTransform = Camera.main.transform;
        // A weight of 1 gives the camera full influence over the constraint.
        constraint.weight = 1;

        pc.AddSource(constraint);
    }
}
