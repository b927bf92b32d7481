/*
 * A heart of the hero's health bar (HeroHealth): the part of the image up to fill, from left to
 * right, keeps its colour and the rest is drawn grey, so half a heart shows as half
 * coloured and half grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrayImage : Image {

	private float _fill = 1f;

	public float fill {
		get { return _fill; }
		set { _fill = value; }
	}
}
