/*
 * Plays a sprite-sheet animation by moving the main texture's UV offset across a grid of _uvTieX
 * by _uvTieY frames at _fps frames per second, timed from level load. Start works out one cell's
 * size and disables the component when there is no renderer. Update picks the current frame and
 * writes to the material only when that frame changes.
 */
using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour {


	#region Variables
		private Vector2 _size;

		private Renderer _myRenderer;

		public int _uvTieX = 1;
		public int _uvTieY = 1;

		public int _fps = 10;

		// Just a flag for checking if nothing changed
		private int _lastIndex = -1;
		#endregion

		#region Methods
		// Use this for initialization
		void Start () {
			_size = new Vector2(1.0f / _uvTieX, 1.0f / _uvTieY);

			// Get renderer
			_myRenderer = GetComponent<Renderer>();

			// No renderer on the gameobject
			if (_myRenderer == null )
				enabled = false;
		} // End of Start ()

		// Update is called once per frame
		void Update () {

			// Calculate index
			int index = (int) (Time.timeSinceLevelLoad * _fps) % (_uvTieX * _uvTieY);

			// If index is changed, move the UV mapping.
			if (index != _lastIndex) {
				// split into horizontal and vertical index
				float uIndex = index % _uvTieX;
				// Integer division picks the row: with 4 columns, index 6 gives uIndex 2 and
				// vIndex 1.
				float vIndex = index / _uvTieX;

				// build offset
				// v coordinate is the bottom of the image in open gl, so we need to invert.
				Vector2 offset = new Vector2 (uIndex * _size.x, 1.0f - _size.y - vIndex * _size.y);

				// Set as texture offset
				_myRenderer.material.SetTextureOffset("_MainTex" ,offset);

				_lastIndex = index;
			} // End of index check
		}// End of Update ()
		#endregion
} // End of Class
