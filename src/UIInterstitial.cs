/*
 * Window that stores the close callback passed to Show and invokes it after the base close
 * handling has run.
 */
using UnityEngine;
using ClientCore;

public class UIInterstitial : BaseWindow {

	private System.Action _onClosed;
	
	public UIInterstitial(){
	}

  public void Show (System.Action onClosed) {
    _onClosed = onClosed;
    base.Show(null);
  }

  protected override void OnClose () {
    base.OnClose ();
    if (_onClosed != null) {
      _onClosed();
    }
  }
}
