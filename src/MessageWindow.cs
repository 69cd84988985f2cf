using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pop-up message window: the window object grows open along y with the filter behind it, and
/// shrinks closed again, after which it is hidden and the close callbacks run. Setting openFlag
/// opens or closes it, so a caller may open it only by assigning true.
/// </summary>
public class MessageWindow : MonoBehaviour {

	public GameObject window;			// 拡大縮小するウィンドウ本体（未設定ならこのオブジェクト）
	public GameObject fillter;			// 背面のタッチ防止フィルター（開いている間だけ表示）
	public GameObject endMyFillter;		// ウィンドウ自身のボタンを止めるフィルター（呼び出し側が表示、開くたびに戻す）
	public UILabel textMesh;			// 本文ラベル
	public UILabel titleLabel;			// タイトルラベル
	public float openCloseTime = 0.2f;	// 開閉にかかる秒数

	/// <summary>
	/// Called in order each time a close finishes. The list is kept across closes; a caller that
	/// wants a one-off callback clears it first.
	/// </summary>
	public List<Cross.CallMethod> closeFinishMethodList = new List<Cross.CallMethod>();

	private bool open;
	private bool moving;

	/// <summary>
	/// True from Open until Close. Assigning true opens the window, false closes it; assigning
	/// the current state changes nothing.
	/// </summary>
	public bool openFlag {
		get {
			return open;
		}
		set {
			if (value) {
				Open();
			} else {
				Close();
			}
		}
	}

	/// <summary>
	/// The message, kept in textMesh.
	/// </summary>
	public string text {
		get {
			return textMesh.text;
		}
		set {
			textMesh.text = value;
		}
	}

	private GameObject WindowObject {
		get {
			return window != null ? window : gameObject;
		}
	}

	void Awake() {
		// Starts collapsed and, unless an Open is what activated the object, hidden, whatever the
		// scene left active.
		SetScaleY(0f);
		if (!open) {
			SetShow(false);
		}
	}

	void Update() {
		if (!moving) {
			return;
		}
		float target = open ? 1f : 0f;
		float y = WindowObject.transform.localScale.y;
		float step = openCloseTime > 0f ? Time.deltaTime / openCloseTime : 1f;
		y = Mathf.MoveTowards(y, target, step);
		SetScaleY(y);
		if (y != target) {
			return;
		}
		moving = false;
		if (!open) {
			CloseFinish();
		}
	}

	/// <summary>
	/// 表示中（開閉の途中も含む）
	/// </summary>
	public bool GetWindowActiveInHierarchy() {
		return WindowObject.activeInHierarchy;
	}

	public void Open() {
		if (open) {
			return;
		}
		// Set first, so Awake, when this call activates the object, leaves the window shown.
		open = true;
		// The object may have been switched off by its scene; it must run to tween.
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		if (endMyFillter != null) {
			endMyFillter.SetActive(false);
		}
		SetShow(true);
		moving = true;
	}

	public void Close() {
		if (!open) {
			return;
		}
		open = false;
		moving = true;
	}

	void CloseFinish() {
		SetShow(false);
		// A callback may open the window again or change the list, so a copy is walked.
		List<Cross.CallMethod> methods = new List<Cross.CallMethod>(closeFinishMethodList);
		for (int i = 0; i < methods.Count; i++) {
			if (methods[i] != null) {
				methods[i].Call();
			}
		}
	}

	void SetShow(bool show) {
		WindowObject.SetActive(show);
		if (fillter != null) {
			fillter.SetActive(show);
		}
	}

	void SetScaleY(float y) {
		Vector3 scale = WindowObject.transform.localScale;
		scale.y = y;
		WindowObject.transform.localScale = scale;
	}
}
