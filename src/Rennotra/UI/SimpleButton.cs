/*
 * Styles a uGUI element as a button with two looks, gives press feedback and sounds on pointer
 * events, and raises a Unity click event. Awake caches the Outline and Shadow components on the
 * background, texts and images, and records the background shadow's resting offset. It then
 * applies onState and clears press effects. The pointer handlers stop when the global
 * UI.interactive switch is off; otherwise they call the virtual Click, Down, Up, Enter and Exit,
 * which subclasses can override. SetEnabled and SetDisabled swap currentState, and RefreshState
 * repaints every cached part from it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using DG.Tweening;
using System;

namespace Rennotra.UI
{
	public class SimpleButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
	{
		#region InspectorVariables
		[Header("Simple Button")]
		public RectTransform contents;
		public Image iconImage;
		public Image backgroundImage;
		public Text[] texts;
		public Image[] images;
		[Space()]
		public ButtonStateData onState;
		public ButtonStateData offState;
		internal ButtonStateData currentState;
		[Space()]
		public bool mute;
		public AudioClip pressSound;
		public AudioClip releaseSound;
		[Header("Animation")]
		public Animator anim;
		#endregion

		#region ComponentVariables
		internal Shadow backgroundShadow;
		internal Outline backgroundOutline;
		internal List<Shadow> textShadows = new List<Shadow>();
		internal List<Outline> textOutlines = new List<Outline>();
		internal List<Shadow> imageShadows = new List<Shadow>();
		internal List<Outline> imageOutlines = new List<Outline>();
		/// <summary>
		/// Resting offset of the background shadow, read in Awake before any press changes it;
		/// unpressing puts this value back.
		/// </summary>
		internal Vector2 backgroundShadowOffset;
		internal bool highlighted;


		#endregion
		#region ClassVariables

		public bool interactive = true;
		
		

		/// <summary>
		/// FormerlySerializedAs lets event data saved under the field name onClick load into this
		/// field.
		/// </summary>
		[FormerlySerializedAs ("onClick")]
		[SerializeField]
		private Button.ButtonClickedEvent m_OnClick = new Button.ButtonClickedEvent();
		
		#endregion
		#region Built_In_Methods
		/// <summary>
		/// Called every time SimpleButton is loaded.
		/// </summary>

		public virtual void Awake()
		{
			// With no Animator assigned, the one on the same GameObject is used, if any.
			if (anim == null)
			{
				anim = GetComponent<Animator>();
			}

			//Shadow components
			if (backgroundImage)
			{
				backgroundOutline = backgroundImage.GetComponent<Outline>();
				backgroundShadow = Array.Find(backgroundImage.GetComponents<Shadow>(), s => !(s is Outline));
				if (backgroundShadow)
				{
					backgroundShadowOffset = backgroundShadow.effectDistance;
				}
			}

			if (texts != null && texts.Length > 0)
			{
				foreach (var text in texts)
				{
					Outline outline = text.GetComponent<Outline>();
					Shadow shadow = Array.Find(text.GetComponents<Shadow>(), s => !(s is Outline));

					if (outline)
					{
						textOutlines.Add(outline);
					}

					if (shadow)
					{
						textShadows.Add(shadow);
					}
				}
			}

			if (images != null && images.Length > 0)
			{
				foreach (var img in images)
				{
					Outline outline = img.GetComponent<Outline>();
					Shadow shadow = Array.Find(img.GetComponents<Shadow>(), s => !(s is Outline));

					if (outline)
					{
						imageOutlines.Add(outline);
					}

					if (shadow)
					{
						imageShadows.Add(shadow);
					}
				}
			}

			// Every button starts in onState with press effects cleared, so the cached shadow
			// offset is the one shown.
			SetState(onState);
			UnpressEffects ();
		}
		#endregion
		#region Public_Methods

		public Button.ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		public virtual void Click()
		{
			m_OnClick.Invoke();
		}

		public virtual void Down()
		{
			//Sound Effects
			PlaySound(pressSound);
			PressEffects ();
		}

		public virtual void Up()
		{
			//Sound Effects
			PlaySound(releaseSound);
			UnpressEffects ();
		}

		public virtual void Enter()
		{
			// The highlighted flag makes Highlight and Dehighlight run only when the state
			// actually changes.
			if (!highlighted)
			{
				Highlight();
			}
		}

		public virtual void Exit()
		{
			// Clearing press effects here restores the look when the pointer slides off while
			// held. The later Up call plays the release sound and clears them again, which changes
			// nothing.
			if (highlighted)
			{
				Dehighlight();
			}
			UnpressEffects ();
		}

		public virtual void Highlight()
		{
			highlighted = true;
		}

		public virtual void Dehighlight()
		{
			highlighted = false;
		}

		private void PressEffects()
		{
			//Animator state
			if (anim)
			{
				// This uses the per-button interactive field. A non-interactive button never
				// enters the Pressed animator state, but its sound and press offset still run,
				// because the pointer handlers check only the global UI.interactive.
				anim.SetBool("Pressed", interactive);
			}

			//Tween effects
			if (currentState != null && contents && backgroundShadow && currentState.pressDownAmount > 0)
			{
				contents.anchoredPosition = Vector2.Lerp (Vector2.zero, backgroundShadow.effectDistance, currentState.pressDownAmount);
				backgroundShadow.effectDistance = Vector2.Lerp (backgroundShadowOffset, Vector2.zero, currentState.pressDownAmount);
			}
		}

		private void UnpressEffects()
		{
			if (anim)
			{
				anim.SetBool("Pressed", false);
			}

			//Tween effects
			if (currentState != null && contents && backgroundShadow && currentState.pressDownAmount > 0)
			{
				contents.anchoredPosition = Vector2.zero;
				backgroundShadow.effectDistance = backgroundShadowOffset;
			}
		}

		/// <summary>
		/// All five pointer handlers check the static UI.interactive switch, not this button's
		/// interactive field.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			//Disabled?
			if (UI.interactive == false)
			{
				return;
			}
			
			Click ();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			//Disabled?
			if (UI.interactive == false)
			{
				return;
			}
			
			Down ();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			//Disabled?
			if (UI.interactive == false)
			{
				return;
			}

			Up ();
		}

		public void OnPointerEnter(PointerEventData data)
		{
			//No point if interactive is disabled.
			if (UI.interactive == false)
			{
				return;
			}

			Enter();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			//No point if interactive is disabled.
			if (UI.interactive == false)
			{
				return;
			}

			Exit();
		}

		/// <summary>
		/// true applies onState and false applies offState; the click event is not touched.
		/// </summary>
		public virtual void SetToggleGraphics(bool testBool)
		{
			if(testBool)
			{
				SetEnabled();
			}
			else
			{
				SetDisabled();
			}
		}

		public virtual void SetDisabled()
		{
			SetState(offState);
		}

		public virtual void SetEnabled()
		{
			SetState(onState);

		}

		void SetState(ButtonStateData targetState)
		{
			currentState = targetState;
			RefreshState();
		}

		public void RefreshState()
		{
			// Sprites are replaced only when the state supplies one, so a null sprite keeps the
			// current image, while colours and effect toggles are always applied. Only outlines
			// and shadows found in Awake are switched.
			if (iconImage && currentState.sprite)
			{
				iconImage.sprite = currentState.sprite;
			}

			//Background visibility
			if (backgroundImage)
			{
				if (currentState.background)
				{
					backgroundImage.sprite = currentState.background;
				}

				if (backgroundShadow)
				{
					backgroundShadow.enabled = currentState.backgroundShadow;
				}

				if (backgroundOutline)
				{
					backgroundOutline.enabled = currentState.backgroundOutline;
				}
			}

			//Text effects
			if (texts != null && texts.Length > 0)
			{
				foreach(var text in texts)
				{
					text.color = currentState.textColor;
				}

				foreach (var outline in textOutlines)
				{
					outline.enabled = currentState.textOutlines;
				}

				foreach (var shadow in textShadows)
				{
					shadow.enabled = currentState.textShadows;
				}
			}

			//Image effects
			if (images != null && images.Length > 0)
			{
				foreach(var img in images)
				{
					img.color = currentState.imageColor;
				}

				foreach (var outline in imageOutlines)
				{
					outline.enabled = currentState.imageOutlines;
				}

				foreach (var shadow in imageShadows)
				{
					shadow.enabled = currentState.imageShadows;
				}
			}
		}

		private void PlaySound(AudioClip clip)
		{
			// A muted button or a missing clip plays nothing; other clips play at full volume.
			if (mute|| clip == null)
			{
				return;
			}

			Audio.PlayClip(clip, 1f);
		}
		#endregion

		[Serializable]
		public class ButtonStateData
		{
			[Header("Images")]
			public Sprite sprite;
			public Sprite background;
			/// <summary>
			/// 0 turns the press offset off entirely, since both effect methods need a value above
			/// 0.
			/// </summary>
			[Range(0, 1.0f)]
			public float pressDownAmount;
			[Header("Colors")]
			public Color colorTint = Color.white;
			public Color textColor = Color.white;
			public Color imageColor = Color.white;
			[Header("Effects")]
			public bool backgroundShadow = true;
			public bool backgroundOutline = true;
			public bool textShadows = true;
			public bool textOutlines = true;
			public bool imageShadows = true;
			public bool imageOutlines = true;
			[Header("Animation")]
			public string animationTrigger = string.Empty;
			public string animationBoolean = string.Empty;
		}
	}
}
