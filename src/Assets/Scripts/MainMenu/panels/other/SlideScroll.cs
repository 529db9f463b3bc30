using UnityEngine;
using System;

// A row of buttons that slides sideways: dragging from a button moves their parent between minX and maxX;
// a press that didn't drag is a click, handed to onClick.
public class SlideScroll : MonoBehaviour {
	public MouseInteractive[] buttons;
	public float minX;
	public float maxX;

	Transform content;
	bool initialized;
	bool pressed;
	bool dragged;
	float downX;
	float lastX;

	protected virtual void Start() {
		initialize();
	}

	public virtual void initialize() {
		if (initialized) {
			return;
		}
		initialized = true;
		content = buttons[0].transform.parent;
		maxX = content.localPosition.x;
		for (int i=0; i<buttons.Length; i++) {
			buttons[i].onMouseDown += onButtonDown;
			buttons[i].onClick += onButtonClick;
		}
	}

	void onButtonDown(object sender, EventArgs e) {
		pressed = true;
		dragged = false;
		downX = lastX = MousePos.pos.x;
	}

	void onButtonClick(object sender, EventArgs e) {
		if (!dragged) {
			onClick((sender as MouseInteractive).gameObject);
		}
	}

	protected virtual void Update() {
		if (!pressed) {
			return;
		}
		if (!Input.GetMouseButton(0)) {
			pressed = false;
			return;
		}
		float x = MousePos.pos.x;
		dragged |= Mathf.Abs(x - downX) > 20;
		if (dragged) {
			Utilites.setLocalPosX(content, Mathf.Clamp(content.localPosition.x + x - lastX, minX, maxX));
		}
		lastX = x;
	}

	protected virtual void onClick(GameObject go) {
	}
}
