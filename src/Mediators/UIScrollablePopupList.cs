using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A popup list whose options scroll (a project widget beside NGUI's UIPopupList): a tap opens or closes the list of
/// items; Close closes it.
/// </summary>
public class UIScrollablePopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	public bool isOpen { get; private set; }

	void OnClick()
	{
		isOpen = !isOpen;
	}

	public void Close()
	{
		isOpen = false;
	}
}
