/*
 * Shows a dialog row's text on open and runs an optional callback on hide; param[0] is the int row
 * key and param[1], when present, an Action.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using System;

public class UIDialogBoxStart : BaseWindow {

	public Text DialogContent;
	
	string content;
	
	private Action _onPlayEnd;

	protected override void OnShow(params object[] param)
	{
		base.OnShow (param);

		// Cleared on every show so an earlier opening's callback cannot fire again.
		_onPlayEnd = null;
		if (param.Length > 1) {
			_onPlayEnd = (Action)param [1];
		}

		TableCharactersDialog table = TSingleton<TableDB>.Singleton.CharactersDialogTable [(int)param [0]];
		content = table.m_Content.ToString ();

		showDialog ();
	}

	void showDialog()
	{
		DialogContent.text = content;
	}

	protected override void OnHide()
	{
		base.OnHide ();
		
		if (_onPlayEnd != null) {
			_onPlayEnd ();
		}
	}

}
