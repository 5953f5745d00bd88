/*
 * Runs a start window whose play and Facebook buttons both close the "BeginGame" window.
 */
using UnityEngine;
using ClientCore;
using UnityEngine.UI;


public class TestUIBegionGame : BaseWindow 
{
	public Button fbButton;

	protected override void OnCreated()
	{
		base.OnCreated();
		// The listener is added here and removed in OnDestroy, so fbButton must be assigned before
		// OnCreated runs.
		fbButton.onClick.AddListener(ClickFB);	

	}

	public void ClickPlay()
	{
		UIManager.instance.DestroyWindow("BeginGame", true);
	}

	public void ClickFB()
	{
		UIManager.instance.DestroyWindow("BeginGame", true);
	}

	protected override void OnDestroy()
	{
		Debug.Log("Destroy");
		fbButton.onClick.RemoveListener(ClickFB);	
	}
}
