/*
 * Builds a segmented progress bar at runtime. Create makes a header, max body segments and a
 * footer as Images under root, with divider lines between the segments. It also records, for each
 * value, the images and the "mark" sprites to swap in. SetValue switches every image registered
 * for values 0 through value to its mark sprite and never switches any back, so showing a lower
 * value needs a new Create. Awake must create the collections before Create runs, and Create must
 * run before SetValue.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SliderFruitManager : UIBase
{
		private const int MaxLength = 5;
		public float HeaderWidth = 40f;
		public float FooterWidth = 40f;
		public float EndX = 285f;
		public float Height = 48f;
		public Sprite spriteHeader;
		public Sprite spriteBody;
		public Sprite spriteLine;
		public Sprite spriteFooter;
		public Sprite spriteHeaderMark;
		public Sprite spriteBodyMark;
		public Sprite spriteFooterMark;

		public Transform root;
		Image[] m_Image;
		int m_MaxValue;
		List<GameObject> listObject;
		/// <summary>
		/// The running x position where the next body segment starts.
		/// </summary>
		float m_CurX;

		/// <summary>
		/// Maps a value to the images that light up when it is reached: 0 is the header, 1..max are
		/// the bodies, and max is also the footer.
		/// </summary>
		Dictionary<int, List<ImageStep>> imageDict;

		public struct ImageStep
		{
				public Image img;
				public Sprite spriteOn;

				public ImageStep (Image image, Sprite sprite)
				{
						img = image;
						spriteOn = sprite;
				}
		}

		void Awake ()
		{
				listObject = new List<GameObject> ();
				imageDict = new Dictionary<int, List<ImageStep>> ();
		}

		protected override void OnDestroy ()
		{
				base.OnDestroy ();
				listObject.Clear ();
				imageDict.Clear ();
				listObject = null;
				imageDict = null;
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="value">Value.</param>
		public void SetValue (int value)
		{
				// Zero or a negative value leaves the bar untouched, including the header.
				if (value <= 0) {
						return;
				}

				value = Mathf.Min (value, m_MaxValue);

				// The range is inclusive, so reaching m_MaxValue also lights the footer registered
				// under that value.
				for (int i = 0; i <= value; i++) {
						List<ImageStep> listImg;
						if (imageDict.TryGetValue (i, out listImg)) {
								foreach (var imgStep in listImg) {
										imgStep.img.sprite = imgStep.spriteOn;
								}
						}
				}
		}

		/// <summary>
		/// Create the specified max.
		/// </summary>
		/// <param name="max">Max start 0.</param>
		public void Create (int max)
		{
				foreach (var item in listObject) {
						GameObject.Destroy (item);
				}
				listObject.Clear ();
				imageDict.Clear ();

				m_MaxValue = max;
				// max + 2 slots: the header at 0, bodies at 1..max, and the footer in the last
				// slot.
				m_Image = new Image[m_MaxValue + 2];

				CreateHeader ();
				CreateFooter ();

				m_CurX = HeaderWidth;

				// The nominal segment width. For example, EndX 285 with max 4 gives 71.25 + 0.5 =
				// 71.75, which rounds to 72.
				float defaultSize = Mathf.Round (EndX / m_MaxValue + 0.5f);

				for (int i = 1; i < m_Image.Length - 1; i++) {
						CreateBody (i, defaultSize);
				}

				for (int i = 1; i < m_MaxValue; i++) {

						// Draws a divider at the right edge of segment i, so only the max - 1
						// inner joins get a line.
						CreateLine (spriteLine, new Vector2 (m_Image [i].rectTransform.sizeDelta.x + m_Image [i].rectTransform.localPosition.x, 0f));
				}

				// Every image was put first in sibling order as it was created, so later ones draw
				// behind earlier ones. The footer is then moved first, behind everything.
				m_Image [m_Image.Length - 1].transform.SetAsFirstSibling ();
		}


		void AddDict (int value, Image img, Sprite spriteOn)
		{
				if (!imageDict.ContainsKey (value)) {
						imageDict [value] = new List<ImageStep> ();
				}

				imageDict [value].Add (new ImageStep (img, spriteOn));
		}

		void CreateHeader ()
		{
				m_Image [0] = CreateImage (spriteHeader, Vector2.zero);
				AddDict (0, m_Image [0], spriteHeaderMark);
		}

		void CreateBody (int index, float defaultSize)
		{
				Vector2 localpos = new Vector2 (m_CurX, 0);
				m_Image [index] = CreateImage (spriteBody, localpos);

				float size = defaultSize;
				// The first segment loses the header's width and the last loses the footer's. With
				// max 4 the widths are 32, 72, 72 and 32.
				if (index == 1) {
						size -= HeaderWidth;
				}

				if (index == m_Image.Length - 2) {
						size -= FooterWidth;
				}

				// Many segments can make the trimmed widths negative, so they are clamped to 0.
				size = Mathf.Max (size, 0);

				m_Image [index].rectTransform.sizeDelta = new Vector2 (size, Height);

				m_CurX += size;

				AddDict (index, m_Image [index], spriteBodyMark);
		}

		void CreateFooter ()
		{
				Vector2 localpos = new Vector2 (EndX - FooterWidth, 0);
				m_Image [m_Image.Length - 1] = CreateImage (spriteFooter, localpos);

				AddDict (m_MaxValue, m_Image [m_Image.Length - 1], spriteFooterMark);
		}

		Image CreateImage (Sprite sprite, Vector2 localpos)
		{
				GameObject g = new GameObject ("sprite");
				g.transform.SetParent (root, false);
				g.transform.SetAsFirstSibling ();
				Image img = g.AddComponent<Image> ();
				img.sprite = sprite;
				img.rectTransform.pivot = new Vector2 (0, 0.5f);
				img.rectTransform.anchoredPosition = localpos;
				img.SetNativeSize ();
				listObject.Add (g);
				return img;
		}

		void CreateLine (Sprite sprite, Vector2 localpos)
		{
				GameObject g = new GameObject ("line");
				g.transform.SetParent (root, false);
				g.transform.SetAsLastSibling ();
				Image img = g.AddComponent<Image> ();
				img.sprite = sprite;
				img.rectTransform.anchoredPosition = localpos;
				img.SetNativeSize ();
				// The divider width is forced to 2 units whatever the sprite's size.
				img.rectTransform.sizeDelta = new Vector2 (2, img.rectTransform.sizeDelta.y);
				CanvasGroup canvasGroup = g.AddComponent<CanvasGroup> ();
				canvasGroup.blocksRaycasts = false;

				Canvas canvas = g.AddComponent<Canvas> ();
				canvas.overrideSorting = true;
				// Its own canvas with sorting order 1003 draws the line above the segments. The
				// CanvasGroup keeps it from catching clicks.
				canvas.sortingOrder = 1003;

				listObject.Add (g);

		}


}
