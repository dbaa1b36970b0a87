/*
 * UI handler contracts. Every handler exposes DoDataExchange, and scenes, popups and overlays add
 * enter hooks taking an untyped parameter and matching leave hooks. Scroll-page listeners hear of
 * page changes and updates, level listeners set an out flag deciding whether each level is
 * enabled, and transitions run a timed effect coroutine that calls leave and enter callbacks.
 */
using UnityEngine;
using System;
using System.Collections;

public interface IHandlerBase
{
	void DoDataExchange();
}

public interface IGameScene : IHandlerBase
{
	void OnEnterScene(object param);
	void OnLeaveScene();
}

public interface IPopupWnd : IHandlerBase
{
	void OnEnterPopup(object param);
	void OnLeavePopup();
}

public interface IUIOverlay : IHandlerBase
{
	void OnEnterUIOveray(object param);
	void OnLeaveUIOveray();
}

public interface IScrollPage
{
	void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
	void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}

public interface IScrollLevel : IScrollPage
{
	void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}

public interface ITransition
{
	string Name { get; }
	IEnumerator ShowTransitionEffect(float duration, Action onDidLeaveScene, Action onDidEnterScene);
}
