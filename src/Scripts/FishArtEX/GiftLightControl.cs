/*
 * Runs a gift-box pick: until one is clicked, the boxes take turns playing their animators in an
 * endless loop. A click hides every box, slides a separate open-box object from the clicked box's
 * parent position to the centre, and after half a second shows the light and reward and sends a
 * notification. OnEnable calls ResetGift, which restores the boxes, hides the open box, light and
 * reward, restarts the idle loop and clears the click flag. That flag is the only state that
 * blocks a second click.
 */
#region

using System.Collections;

#endregion
using UnityEngine;

public class GiftLightControl : MonoBehaviour
{
    public GameObject[] boxList;
    public GameObject boxOpen;
    public GameObject light;
    public GameObject reward;
    /// <summary>
    /// Set by the first accepted click and cleared only in ResetGift, so any later click returns
    /// early until a reset.
    /// </summary>
    private bool bBoxClicked;

    public void BoxClicked(GameObject goBox)
    {
        if (bBoxClicked)
        {
            return;
        }
        foreach (GameObject box in boxList)
        {
            box.SetActive(false);
        }
        bBoxClicked = true;
        StartCoroutine(_BoxClicked(goBox));
    }

    public IEnumerator _BoxClicked(GameObject goBox)
    {
        boxOpen.SetActive(true);
        // Starts from the parent's local position rather than the box's own, because each box's
        // local position is zeroed in ResetGift.
        boxOpen.transform.localPosition = goBox.transform.parent.localPosition;
        boxOpen.transform.localScale = Vector3.one;
        boxOpen.transform.localRotation = Quaternion.identity;
        TweenPosition.Begin(boxOpen, 0.5f, new Vector3(0f, 0f));
        // Matches the 0.5 s tween, so StartLight runs once the slide has had its time.
        yield return new WaitForSeconds(0.5f);
        StartLight();
    }

    protected void StartLight()
    {
        // Snaps to the tween's end point, so the scale-up happens at the centre wherever the tween
        // has got to.
        boxOpen.transform.localPosition = new Vector3(0f, 0f);
        boxOpen.GetComponent<Animator>().enabled = false;
        TweenScale.Begin(boxOpen, 0.1f, new Vector3(2f, 2f));
        light.SetActive(true);
        light.GetComponent<Animator>().enabled = true;
        reward.SetActive(true);
        GameFacade.Instance.SendNotification("33-09");
    }

    public void ResetGift()
    {
        for (int i = 0; i < boxList.Length; i++)
        {
            boxList[i].transform.localPosition = new Vector3(0f, 0f);
            boxList[i].transform.localScale = Vector3.one;
            boxList[i].GetComponent<Animator>().enabled = false;
            boxList[i].SetActive(true);
        }
        boxOpen.SetActive(false);
        light.SetActive(false);
        reward.SetActive(false);
        // Halts both the idle loop and any pending _BoxClicked, so a reset during opening never
        // reaches StartLight later.
        StopAllCoroutines();
        // Unity can't start a coroutine on an inactive GameObject, so the idle loop starts only
        // when the object is active in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Waiting());
        }
        bBoxClicked = false;
    }

    /// <summary>
    /// Each box in turn animates for 1.5 s, then stops with its rotation reset; after a full pass a
    /// fresh copy starts. With three boxes one cycle is 3 × 1.5 + 0.5 = 5 s, and it repeats until
    /// StopAllCoroutines.
    /// </summary>
    public IEnumerator Waiting()
    {
        foreach (GameObject box in boxList)
        {
            box.GetComponent<Animator>().enabled = true;
            yield return new WaitForSeconds(1.5f);
            box.GetComponent<Animator>().enabled = false;
            box.transform.localRotation = Quaternion.identity;
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(Waiting());
    }

    private void OnEnable()
    {
        ResetGift();
    }
}
