/*
 * Builds a store menu of chip packs that the player buys through in-app purchases, and grants
 * chips for social promotion actions. Start creates the shared button list through
 * BottlesButton.InitButtons, gives each button its skins, fonts and layout info, and subscribes
 * both the MenuScreen non-scroll GUI callback and each button's click event. DisplayContent draws
 * the not-yet-bought pack buttons as one series. A clicked button routes by its type either to
 * BuyBottles, whose purchase callback adds the matching button's BottlesCount to the player's
 * stats, or to a social handler that adds a fixed amount and marks the button bought in
 * PlayerPrefs. OnGUI separately draws a banner that buys the first pack and a Back button that
 * clears the selection and returns to the store menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BottlesMenuController : MonoBehaviour
{
	/// <summary>
	/// Button Ids double as lookup keys: DisplayContent filters by the five upgrade Ids and
	/// MarkButtonAsBought matches on Id, so each Id must stay unique within the button list.
	/// </summary>
	private const string UpgradeEverythingButtonId = "UpgradeEverything";
	private const string UpgradeEverythingButtonId1 = "UpgradeEverything1";
	private const string UpgradeEverythingButtonId2 = "UpgradeEverything2";
	private const string UpgradeEverythingButtonId3 = "UpgradeEverything3";
	private const string UpgradeEverythingButtonId4 = "UpgradeEverything4";

	private const string ShareOnFacebookButtonId = "ShareOnFacebook";
	private const string ShareOnTwitterButtonId = "ShareOnTwitter";
	private const string LikeOnFacebookButtonId = "LikeOnFacebook";
	private const string FollowOnTwitterButtonId = "FollowOnTwitter";
	private const string SubscribeOnYoutubeButtonId = "SubscribeOnYoutube";
	private const string ReviewInAppStoreButtonId = "ReviewInAppStore";

	/// <summary>
	/// Chip amounts per pack; InitButtons copies each into BottlesCount of the matching button, and
	/// that count is what BuyBottles adds after a purchase.
	/// </summary>
	private const int UpgradeEverythingBottlesQuantity = 7500;
	private const int UpgradeEverythingBottlesQuantity1 = 45000;
	private const int UpgradeEverythingBottlesQuantity2 = 180000;
	private const int UpgradeEverythingBottlesQuantity3 = 500000;
	private const int UpgradeEverythingBottlesQuantity4 = 12000000;

	/// <summary>
	/// Chip rewards that the like, follow, subscribe and review handlers grant through
	/// AddBottlesToTotalBottlesCount.
	/// </summary>
	private const int ShareOnFacebookBottlesQuantity = 500;
	private const int ShareOnTwitterBottlesQuantity = 500;
	private const int LikeOnFacebookBottlesQuantity = 1000;
	private const int FollowOnTwitterBottlesQuantity = 1000;
	private const int SubscribeOnYoutubeBottlesQuantity = 1000;
	private const int ReviewInAppStoreBottlesQuantity = 500;

	/// <summary>
	/// Appended after the button Id, not before, to form the PlayerPrefs key, so the like button is
	/// stored under LikeOnFacebookIsBought; a stored value of 1 means bought.
	/// </summary>
	private const string IsBoughtPlayerPrefsPrefix = "IsBought";

	public GUISkin menuSkin;
	public GUISkin optionsSkin;
	public GUISkin inGameSkin;
	public Texture2D buttonBackground;
	/// <summary>
	/// One layout object shared by every button as both Info and CheckedInfo, so a checked button
	/// draws with the same rects as an unchecked one.
	/// </summary>
	public BottlesButtonInfo buttonsInfo;
	public Font buttonNameFont;
	public MenuScreen.ButtonsSeriesInfo seriesInfo;
	public Rect backButtonRect;
	public Rect bannerRect;
	public GUIStyle customGUIStyle;

	/// <summary>
	/// BuyBottles matches the purchased product id against each button's InAppPurchaseId, so these
	/// values must equal the ids assigned in InitButtons.
	/// </summary>
	private static string UpgradeEverythingInAppPurchaseId = "com.ellavel.upgradeEverything1";
	private static string UpgradeEverythingInAppPurchaseId1 = "com.ellavel.upgradeEverything2";
	private static string UpgradeEverythingInAppPurchaseId2 = "com.ellavel.upgradeEverything3";
	private static string UpgradeEverythingInAppPurchaseId3 = "com.ellavel.upgradeEverything4";
	private static string UpgradeEverythingInAppPurchaseId4 = "com.ellavel.upgradeEverything5";
	private static string UpgradeEverythingInAppPurchaseId5 = "com.ellavel.lives";
	private static string[] InAppPurchaseIds = new string[] { 
		UpgradeEverythingInAppPurchaseId,
		UpgradeEverythingInAppPurchaseId1,
		UpgradeEverythingInAppPurchaseId2,
		UpgradeEverythingInAppPurchaseId3,
		UpgradeEverythingInAppPurchaseId4,
		UpgradeEverythingInAppPurchaseId5,

	};

	/// <summary>
	/// InitButtons must run before the loop, because it replaces the static Instance whose Buttons
	/// list is iterated; every button in that list gets the same skins, layout and click handler.
	/// </summary>
	private void Start()
	{
		GetComponent<MenuScreen>().OnNonScrollViewGUI += DisplayContent;
		BottlesButton.InitButtons();
		foreach(BottlesButton button in BottlesButton.Instance.Buttons)
		{
			button.ButtonBackground = buttonBackground;
			button.MenuSkin = menuSkin;
			button.Info = buttonsInfo;
			button.CheckedInfo = buttonsInfo;
			button.OptionsSkin = optionsSkin;
			button.InGameSkin = inGameSkin;
			button.ButtonNameFont = buttonNameFont;
			button.BottlesButtonClicked +=OnBottlesButtonClicked;
			
		}

	}
	
	private void OnEnable()
	{
	}


	
	private void OnDisable()
	{}

	private void Update()
	{}

	private static bool IsIpad()
	{
		return false;
	}

	/// <summary>
	/// MenuScreen calls this through OnNonScrollViewGUI and supplies handleTap, which is passed on
	/// to the buttons. The group starts 80 scaled units down, and only upgrade buttons not yet
	/// bought are shown, in the order of the Id list.
	/// </summary>
	private void DisplayContent(bool handleTap)
	{
		float height = 80f;
		GUI.BeginGroup(new Rect(0, Tools.ScaleScalar(height), Screen.width, Screen.height));
		height += GetComponent<MenuScreen>().DisplayButtonsSeries("Paid Chips", BottlesButton.Instance.GetNonBoughtButtonsById(new List<string> { UpgradeEverythingButtonId ,UpgradeEverythingButtonId1,UpgradeEverythingButtonId2,UpgradeEverythingButtonId3,UpgradeEverythingButtonId4}), seriesInfo, handleTap);
		GUI.EndGroup();
	}

	/// <summary>
	/// Runs on every GUI event alongside DisplayContent. The banner buys the first pack directly,
	/// without selecting a button. Back clears the checked state before switching the UI, so no
	/// button stays checked when the menu is shown again.
	/// </summary>
	private void OnGUI()
	{

			GUI.skin = menuSkin;
			if (AudioController.ButtonSound(Tools.ScaleRect(bannerRect), string.Empty, customGUIStyle))
			{
			BuyBottles(UpgradeEverythingInAppPurchaseId);
			}

			if (AudioController.ButtonSound(Tools.ScaleRect(backButtonRect, true, false),"Back"))
			{
				BottlesButton.Instance.UncheckAll();
				SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.StoreMenu);
			}
	}

	/// <summary>
	/// Dispatches on ButtonType first, then on Id for social buttons; an Id not listed in the inner
	/// switch does nothing.
	/// </summary>
	private void OnBottlesButtonClicked(BottlesButton button)
	{
		switch(button.ButtonType)
		{
		case BottlesButtonType.InAppPurchase:
			BuyBottles(button.InAppPurchaseId);
			break;
		case BottlesButtonType.SocialPromotion:
			switch(button.Id)
			{
			case ShareOnFacebookButtonId:
				ShareOnFacebook();
				break;
			case ShareOnTwitterButtonId:
				ShareOnTwitter();
				break;
			case LikeOnFacebookButtonId:
				LikeOnFacebook();
				break;
			case FollowOnTwitterButtonId:
				FollowOnTwitter();
				break;
			case SubscribeOnYoutubeButtonId:
				SubscribeOnYoutube();
				break;
			case ReviewInAppStoreButtonId:
				ReviewInAppStore();
				break;
			}
			break;
		}
	}
	/// <summary>
	/// The delegate given to Billing.Purchase adds chips for every button whose InAppPurchaseId
	/// equals prod_id; for example, the second product id matches the 45000 pack. IsBought is not
	/// changed here.
	/// </summary>
	private void BuyBottles(string prod_id)
	{
		Billing.Purchase(prod_id, delegate
		{
			foreach (BottlesButton button in BottlesButton.Instance.Buttons)
			{
				if (button.InAppPurchaseId == prod_id)
				{
					AddBottlesToTotalBottlesCount(button.BottlesCount);
				}
			}
		});
	}




    /// <summary>
    /// Per-button layout rects, each offset vertically by the padding that DisplayButton receives;
    /// Serializable lets Unity show and save it in the Inspector.
    /// </summary>
    [Serializable]
    public class BottlesButtonInfo : MenuListButton.ButtonInfo
    {
        public Rect iconRect;
        public Rect bottlesRect;
        public Rect priceRect;
        public Font priceFont;
        public Rect iconPadding;
        public Rect buyButtonRect;
    }

    public enum BottlesButtonType
    {
        InAppPurchase,
        SocialPromotion
    }
	

	
	/// <summary>
	/// Serves two roles: the static Instance is a container whose Buttons list holds the real
	/// buttons, and each element of that list draws one row.
	/// </summary>
	private class BottlesButton : MenuListButton
	{
		public delegate void BottlesButtonEventsHandler(BottlesButton button);
		public event BottlesButtonEventsHandler BottlesButtonClicked;
		
		/// <summary>
		/// Replaced on every InitButtons call, so buttons created by an earlier call no longer
		/// belong to Instance.
		/// </summary>
		public static BottlesButton Instance;
		
		public bool IsFree { get; set; }
		
		public int BottlesCount { get; set; }
		public float Price { get; set; }
		public Texture2D Icon { get; set; }
		
		public BottlesButtonType ButtonType { get; set; }
		public string InAppPurchaseId { get; set; }

		public GUISkin InGameSkin {get;set;}
		public GUISkin OptionsSkin {get;set;}

		/// <summary>
		/// Pairs each pack Id with its chip count, displayed price and product id; IsBought always
		/// starts false here, whatever PlayerPrefs holds.
		/// </summary>
		public static void InitButtons()
		{
			
			Instance = new BottlesButton()
			{
				Buttons = new List<MenuListButton>()
                {
                    new BottlesButton(){ Id = UpgradeEverythingButtonId, Name = "Get 7500 Chips", BottlesCount = UpgradeEverythingBottlesQuantity, IsBought = false,Price=0.99f, ButtonType=BottlesButtonType.InAppPurchase, InAppPurchaseId = UpgradeEverythingInAppPurchaseId },
                    new BottlesButton(){ Id = UpgradeEverythingButtonId1, Name = "Get 45000 Chips", BottlesCount = UpgradeEverythingBottlesQuantity1, IsBought = false,Price=4.99f, ButtonType=BottlesButtonType.InAppPurchase, InAppPurchaseId = UpgradeEverythingInAppPurchaseId1 },
                    new BottlesButton(){ Id = UpgradeEverythingButtonId2, Name = "Get 180000 Chips", BottlesCount = UpgradeEverythingBottlesQuantity2, IsBought = false,Price=19.99f, ButtonType=BottlesButtonType.InAppPurchase, InAppPurchaseId = UpgradeEverythingInAppPurchaseId2 },
                    new BottlesButton(){ Id = UpgradeEverythingButtonId3, Name = "Get 500000 Chips", BottlesCount = UpgradeEverythingBottlesQuantity3, IsBought = false,Price=49.99f, ButtonType=BottlesButtonType.InAppPurchase, InAppPurchaseId = UpgradeEverythingInAppPurchaseId3 },
                    new BottlesButton(){ Id = UpgradeEverythingButtonId4, Name = "Get 1200000 Chips", BottlesCount = UpgradeEverythingBottlesQuantity4, IsBought = false,Price=99.99f, ButtonType=BottlesButtonType.InAppPurchase, InAppPurchaseId = UpgradeEverythingInAppPurchaseId4 },
                    new BottlesButton(),
                    new BottlesButton(),
                    new BottlesButton(),
                    new BottlesButton(),
                    new BottlesButton()
				}
			};
		}
		
		#region Render button GUI
		
		/// <summary>
		/// Draws one row at vertical offset padding. A background click counts only when handleTap
		/// is true. The row then becomes the sole checked button before the click event fires, so
		/// the handler sees it selected.
		/// </summary>
		public override void DisplayButton(float padding, bool handleTap)
		{
			GUI.skin = MenuSkin;
			BottlesButtonInfo info = (BottlesButtonInfo)Info;
			
			// Copying the style each call keeps the font and padding changes off the shared
			// OptionsSkin button style.
			GUIStyle buyStyle = new GUIStyle(OptionsSkin.button);
			buyStyle.font=ButtonNameFont;
			buyStyle.padding.top=2;
			if (GUI.Button(Tools.ScaledRect(info.buyButtonRect.x, info.buyButtonRect.y + padding, info.buyButtonRect.width, info.buyButtonRect.height),string.Empty, buyStyle))
			{
				Debug.Log("Buy button '" + Name + "' clicked");
			}
			GUIStyle backStyle = new GUIStyle();
			backStyle.normal.background = ButtonBackground;
			if (AudioController.ButtonSound(Tools.ScaledRect(info.backgroundRect.x, info.backgroundRect.y + padding, info.backgroundRect.width, info.backgroundRect.height, true, false),string.Empty, backStyle) && handleTap)
			{
				Instance.UncheckAll();
				SetChecked(this);
				if (BottlesButtonClicked != null)
				{
					BottlesButtonClicked(this);
				}
			}
			
			
			if (Icon != null)
			{
				GUIStyle iconStyle = new GUIStyle();
				iconStyle.normal.background = Icon;
				AudioController.ButtonSound(Tools.ScaledRect(info.iconRect.x, info.iconRect.y + padding, info.iconRect.width, info.iconRect.height),string.Empty, iconStyle);
			}
			
			GUIStyle nameStyle = new GUIStyle();
			nameStyle.font=ButtonNameFont;
			nameStyle.fontSize=30;
			nameStyle.alignment=TextAnchor.MiddleLeft;
			nameStyle.normal.textColor=new Color(0.85882354f, 0.5529412f, 0f);
			// When an icon exists, the name shifts right by the icon width plus iconPadding.width
			// so the text starts after the icon.
			GUI.Label(Tools.ScaledRect(info.nameRect.x + (Icon != null ? info.iconPadding.width + info.iconRect.width : 0), info.nameRect.y + padding, info.nameRect.width, info.nameRect.height), Name,nameStyle);

			GUIStyle bottlesStyle = new GUIStyle();
			bottlesStyle.font=InGameSkin.font;
			bottlesStyle.alignment=TextAnchor.MiddleRight;
			bottlesStyle.normal.textColor=IsBought? new Color(0.85882354f, 0.5529412f, 0f):new Color(0.85882354f, 0.5529412f, 0f);
			// {0:N0} adds group separators from the current culture, e.g. 45000 shows as 45,000 in
			// English cultures.
			GUI.Label(Tools.ScaledRect(info.bottlesRect.x, info.bottlesRect.y + padding, info.bottlesRect.width, info.bottlesRect.height), string.Format("{0:N0}", BottlesCount), bottlesStyle);
			
			GUIStyle priceStyle = new GUIStyle();
			priceStyle.font=info.priceFont;
			priceStyle.alignment=TextAnchor.MiddleRight;
			priceStyle.normal.textColor=new Color(0.85882354f, 0.5529412f, 0f);
			// Price prints with two decimals after a literal dollar sign, e.g. 4.99f shows as
			// $4.99.
			GUI.Label(Tools.ScaledRect(info.priceRect.x, info.priceRect.y + padding, info.priceRect.width, info.priceRect.height), string.Format("${0:0.00}", Price), priceStyle);

		}
		
		#endregion
	}
	
	private static void ShareOnFacebook()
	{
	}
	
	private static void ShareOnTwitter()
	{
	}
	
	/// <summary>
	/// Each of these handlers adds its fixed reward, then marks its own button bought so the grant
	/// persists across sessions.
	/// </summary>
	private static void LikeOnFacebook()
	{
		AddBottlesToTotalBottlesCount(LikeOnFacebookBottlesQuantity);
		MarkButtonAsBought(LikeOnFacebookButtonId);
	}
	
	private static void FollowOnTwitter()
	{
		AddBottlesToTotalBottlesCount(FollowOnTwitterBottlesQuantity);
		MarkButtonAsBought(FollowOnTwitterButtonId);
	}
	
	private static void SubscribeOnYoutube()
	{
		AddBottlesToTotalBottlesCount(SubscribeOnYoutubeBottlesQuantity);
		MarkButtonAsBought(SubscribeOnYoutubeButtonId);
	}
	
	private static void ReviewInAppStore()
	{
		AddBottlesToTotalBottlesCount(ReviewInAppStoreBottlesQuantity);
		MarkButtonAsBought(ReviewInAppStoreButtonId);
	}
	
	/// <summary>
	/// Single route for all chip grants, from purchases and social actions alike, into
	/// StatsController.
	/// </summary>
	private static void AddBottlesToTotalBottlesCount(int addBottleCount)
	{
		StatsController.Instance.BuyBottleOnStore(addBottleCount);
	}
	
	/// <summary>
	/// Sets IsBought in memory and stores 1 under the Id followed by IsBought, e.g.
	/// FollowOnTwitterIsBought. An Id that no button has is ignored silently.
	/// </summary>
	private static void MarkButtonAsBought(string buttonId)
	{
		foreach (BottlesButton button in BottlesButton.Instance.Buttons)
		{
			if (button.Id == buttonId)
			{
				Debug.Log(button.Id);
				button.IsBought = true;
				PlayerPrefs.SetInt(button.Id + IsBoughtPlayerPrefsPrefix, 1);
			}
		}

	}


}
