/*
 * Drives the character shop page and the store purchase buttons next to it. Parallel static tables
 * indexed by character index give each character's names, skill and price. showingSequence maps a
 * display position to a character index, and showingCharCoins holds the coin price per display
 * position, with -1 marking a store product. Start reorders the scroll content into display order
 * and darkens locked characters, then ScrollRectChangeToIndex fills in the name, skill text and
 * buy button for the character in view. A purchase either spends coins from playerData at once or
 * goes through UM_InAppPurchaseManager, whose finish event is handled by
 * OnPurchaseFlowFinishedAction.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Umeng;
public class CShopPage : MonoBehaviour {
    
    /// <summary>
    /// Indexed by character index. The same position in charNames, charNames_cn, skillTypes and
    /// charCoins belongs to one character, so all four tables must stay in step at 22 entries.
    /// charNames entries also serve as store product ids for characters priced -1.
    /// </summary>
    public static string[] charNames = 
    {"Cube","Soap","Choco","Captain","Job",
    "Bibi","Meow","Stone","Leaf","Alien",
    "Blueman","Matin","Spider","Jack","Syako","Caty","Angle","Chook","Beer","Panda","Pea","Cubebird"
    };
    public static string[] charNames_cn = 
    {"方块先生","肥皂哥","朱古力","船长","Job",
    "碧碧猪","独眼猫","石头","绿叶侠","外星人",
    "蓝蓝","Matin","知猪君","Jack","斯亚库","猫","角角兽","翘课鸡","熊先生","熊猫潘达","小豌豆","方块鸟"
    };
    public static CSpecialSkills.SkillType[] skillTypes =
    {CSpecialSkills.SkillType.NONE,CSpecialSkills.SkillType.ANTI_FORK,CSpecialSkills.SkillType.ANTI_ANIMALS,CSpecialSkills.SkillType.COINSX5_IN_BLACKHOLE,
    CSpecialSkills.SkillType.RANDOM_ANTI,CSpecialSkills.SkillType.EASIER,CSpecialSkills.SkillType.ROPE_HIGHER,CSpecialSkills.SkillType.MORE_CHEESE,
    CSpecialSkills.SkillType.HELMET_START,CSpecialSkills.SkillType.ANTI_BOOMS,CSpecialSkills.SkillType.FREE_RELIFE_ONCE,CSpecialSkills.SkillType.SLOW_WATER,
    CSpecialSkills.SkillType.TRIPLE_COINS,CSpecialSkills.SkillType.HARDER_LEVEL_AT_START,CSpecialSkills.SkillType.MORE_HELMET,CSpecialSkills.SkillType.DOUBLE_COINS,
    CSpecialSkills.SkillType.REVIVE_WITH_CHEESE,CSpecialSkills.SkillType.CHEAPER_RELIFE,CSpecialSkills.SkillType.MORE_ROCKETS,CSpecialSkills.SkillType.HEAD_START,
    CSpecialSkills.SkillType.ANTI_VENOM,CSpecialSkills.SkillType.MORE_BLACKHOLES
    };
    
    /// <summary>
    /// Per-character coin prices, where -1 means a store product. BuyButtonTapped and
    /// ScrollRectChangeToIndex read this table, but both then overwrite the value with the
    /// showingCharCoins entry, so these numbers are never what the player sees or pays.
    /// </summary>
    public static int[] charCoins = 
        {0,200,300,400,300,
        400,600,600,800,-1,
        -1,2000,-1,2600,3000,3000,3000,-1,-1,600,2600,1200};
    /// <summary>
    /// Indexed by display position, not character index. With the initial sequence, position 2
    /// holds 200 and showingSequence[2] is character 19, so that character costs 200 coins. A -1
    /// entry makes the character a store product whose id is its charNames entry.
    /// </summary>
    public static int[] showingCharCoins=
        {0,200,200,300,300,400,600,600,600,1000,1000
            ,1500,1500,2000,2000,3000,5000,4000,-1,-1,-1,-1,};
    /// <summary>
    /// Maps display position to character index. Start replaces this list with
    /// CCube.showingSequence, so the order written here only holds until then. Each character index
    /// should appear once, because IndexOf is used to map a character back to its position.
    /// </summary>
    public static List<int> showingSequence=new List<int>(){0,1,19,2,4,3,8,6,
        20,14,
        11,13,10,15,
        18,5,7,21,9,17,12,16
    };
    
  
    public Button confirmBuyButton;
    public Text buyButtonText;
    public Image buyButtonIconImage;
    public Button goLeft;
    public Button goRight;
    public ScrollRect scrollRect;
    public Transform noadsTransform;
    public Transform restoreTransform;
    public Transform noadsDoneTransform;
    public Text name;
    public Transform mainPanel;
    public Transform coinImagePrefab;
    public Text coins1000Text;
    public Text coins5000Text;
    public Text coins2500Text;
    public Text noadsText;
    public Transform buyCoinEffectPrefab;
    public Transform unlockPrefab;
    /// <summary>
    /// Loading window from ROWindowsHelper, kept so OnPurchaseFlowFinishedAction can dismiss it. It
    /// is set back to null once dismissed.
    /// </summary>
    Transform loading;
    
    public List<Sprite> charSprites=new List<Sprite>();
    
    
    
    /// <summary>
    /// Adds 5000 coins and posts "CoinsChanged" so listeners redraw the balance. It also clears
    /// noadsUnlocked and redraws the no-ads buttons to match.
    /// </summary>
    public void TestGetMoney()
    {
        PersistentSingleton<CLogicController>.Instance.playerData.coins+=5000;
        
        NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");
        PersistentSingleton<CLogicController>.Instance.playerData.noadsUnlocked=false;
        UpdateNoadsState();
        
    }
    /// <summary>
    /// Shows either the done marker or both the no-ads and restore buttons, never a mix, based on
    /// playerData.noadsUnlocked.
    /// </summary>
    public void UpdateNoadsState()
    {
        if(PersistentSingleton<CLogicController>.Instance.playerData.noadsUnlocked)
        {
            noadsDoneTransform.gameObject.SetActive(true);
            noadsTransform.gameObject.SetActive(false);
            restoreTransform.gameObject.SetActive(false);
        }
        else
        {
            noadsDoneTransform.gameObject.SetActive(false);
            noadsTransform.gameObject.SetActive(true);
            restoreTransform.gameObject.SetActive(true);
            
        }
    }
    /// <summary>
    /// Each label is rewritten only when the store manager returns a product for that id; an
    /// unknown id leaves the label's previous text. The amount is joined to the translated "COINS"
    /// text with no space, then a space and the store's localized price follow.
    /// </summary>
    public void UpdateBuyOthersPrices()
    {
        UM_InAppProduct product=SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById("1000coins");
        if(product!=null)
        {
            coins1000Text.text=1000+Lean.LeanLocalization.GetTranslationText("COINS")+" "+product.LocalizedPrice;
        }
        product=SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById("5000coins");
        if(product!=null)
        {
            coins5000Text.text=5000+Lean.LeanLocalization.GetTranslationText("COINS")+" "+product.LocalizedPrice;
        }
        product=SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById("2500coins");
        if(product!=null)
        {
            coins2500Text.text=2500+Lean.LeanLocalization.GetTranslationText("COINS")+" "+product.LocalizedPrice;
        }
        product=SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById("noads");
        if(product!=null)
        {
            noadsText.text=Lean.LeanLocalization.GetTranslationText("NO ADS")+" "+product.LocalizedPrice;
        }
        
    }
    /// <summary>
    /// One-argument entry point that treats ix as a display position.
    /// </summary>
    public void REC_ScrollRectChangeToIndex(int ix)
    {
        ScrollRectChangeToIndex(ix);
    }
    /// <summary>
    /// With isShowingSeq true, ix is a display position mapped through showingSequence; with false,
    /// ix is already a character index. The method sets currentIndex, which BuyButtonTapped reads
    /// later.
    /// </summary>
    public void ScrollRectChangeToIndex(int ix,bool isShowingSeq=true)
    {
        int newIndex=isShowingSeq?showingSequence[ix]:ix;
        currentIndex=newIndex;
        bool isUnlocked=HasCharUnlocked(newIndex);
        if(Lean.LeanLocalization.Instance.CurrentLanguage=="Chinese")
        {
            name.text=charNames_cn[currentIndex];
            
        }else{
            
            
            name.text=charNames[currentIndex];
            
        }
        
        
        
        // A character with a skill gets ": " plus a description. The description shows as "????"
        // only while three things hold: the character is locked, the entry at position ix is not
        // -1, and it is not yet listed in playerData.charHasShownInGameover.
        if(skillTypes[currentIndex]!=CSpecialSkills.SkillType.NONE)
        {
            
            name.text+=": ";
            if(!isUnlocked
                &&showingCharCoins[ix]!=-1
                &&!PersistentSingleton<CLogicController>.Instance.playerData.charHasShownInGameover.Contains(currentIndex))
            {
                name.text+="????";
            }else{
            name.text+=CSpecialSkills.DescriptionForSkillType(skillTypes[currentIndex]);
            }
        }
        
        
        
        // There are three button states. The selected character disables the button and drops its
        // text to selectedTextPos, 7 units lower. An unlocked character offers SELECT. A locked
        // one shows its price next to the coin icon.
        if(newIndex==PersistentSingleton<CLogicController>.Instance.playerData.selectedChar)
        {
            confirmBuyButton.interactable=false;
            buyButtonText.text=Lean.LeanLocalization.GetTranslationText("SELECTED");
            buyButtonIconImage.enabled=false;
            buyButtonText.transform.localPosition=selectedTextPos;
            
            
        }else if(isUnlocked)
        {
            
            confirmBuyButton.interactable=true;
            buyButtonIconImage.enabled=false;
            buyButtonText.text=Lean.LeanLocalization.GetTranslationText("SELECT");
            buyButtonText.transform.localPosition=unselectedTextPos;
        }else{
            confirmBuyButton.interactable=true;
            buyButtonIconImage.enabled=true;
            
            string productId=charNames[currentIndex];
            int price=charCoins[newIndex];
            // The showingCharCoins value replaces the charCoins value read on the line above.
            price=showingCharCoins[ix];
            // A negative price means a store product whose id is the English character name. If
            // the store has no product info for it, the translated "$0.99" text is shown instead.
            if(price<0)
            {
                UM_InAppProduct product=SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById(productId);
            
                if(product!=null)
                {
                    buyButtonText.text=product.LocalizedPrice;
                }else
                {
                    buyButtonText.text=Lean.LeanLocalization.GetTranslationText("$0.99");
                }
                
            }else
            {
                buyButtonText.text=""+price;
            }
            
            buyButtonText.transform.localPosition=unselectedTextPos;
            
        }
        
        // Both arrow tests compare character indexes. The left arrow hides for character 0, and
        // the right arrow hides for the last entry of showingSequence.
        if( newIndex==0)
        {
            goLeft.gameObject.SetActive(false);
        }else{
            goLeft.gameObject.SetActive(true);
        }
        if(newIndex==showingSequence[showingSequence.Count-1])
        {
            goRight.gameObject.SetActive(false);
        }else{
            goRight.gameObject.SetActive(true); 
        }
        
    }
    /// <summary>
    /// True only while a restore flow is running. OnPurchaseFlowFinishedAction then applies the
    /// purchase without showing any popup.
    /// </summary>
    bool isRestoring;
    
    bool restoreHasShowAlert=false;
    /// <summary>
    /// The price comes from the display position of currentIndex. An unlocked character is simply
    /// selected. A store-priced one is granted directly in the Unity editor and sent to the store
    /// otherwise. A coin-priced one is bought only if playerData.coins covers the price; if not, a
    /// not-enough-coins popup appears.
    /// </summary>
    public void BuyButtonTapped()
    {
        isRestoring=false;
        int price=charCoins[currentIndex];
        
        price=showingCharCoins[showingSequence.IndexOf(currentIndex)];
        if(HasCharUnlocked(currentIndex))
        {
            PersistentSingleton<CLogicController>.Instance.playerData.selectedChar=currentIndex;
            // The refresh passes isShowingSeq false because currentIndex is already a character
            // index.
            ScrollRectChangeToIndex(currentIndex,false);
            
            
        }else if(price<0)
        {
            
            if(Application.isEditor)
            {
                // selectedChar is set before UnlockChar and the refresh, so the button ends in its
                // SELECTED state.
                PersistentSingleton<CLogicController>.Instance.playerData.selectedChar=currentIndex;
                NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");
                
                UnlockChar(currentIndex);
                ScrollRectChangeToIndex(currentIndex,false);
            
                PersistentSingleton<CLogicController>.Instance.uiController.
                        GetComponent<CAudioManager>().buyDone.PlayClipAtPoint(transform.position,1f);
            }else{
                string productId=charNames[currentIndex];
                
                loading=ROWindowsHelper.getInstance().PopLoadingWindow("");
                // Each call adds one subscription to the static event, and the handler removes it
                // the first time it runs.
                UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+=this.OnPurchaseFlowFinishedAction;
                SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(productId);
            }
            
            
        }else{
            
            // For example, with 450 coins and a price of 400, 50 coins remain and the character is
            // unlocked and selected in one step.
            if(PersistentSingleton<CLogicController>.Instance.playerData.coins>=price)
            {
                PersistentSingleton<CLogicController>.Instance.playerData.coins-=price;
                PersistentSingleton<CLogicController>.Instance.playerData.selectedChar=currentIndex;
                NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");
                
                UnlockChar(currentIndex);
                ScrollRectChangeToIndex(currentIndex,false);
            
                PersistentSingleton<CLogicController>.Instance.uiController.
                        GetComponent<CAudioManager>().buyDone.PlayClipAtPoint(transform.position,1f);
                
                // Reports the coin spend to Umeng analytics under "char" plus the character index.
                GA.Buy("char"+currentIndex, 1, price);
                UniRate.Instance.LogEvent(true);
            }else{
                ROWindowsHelper.getInstance().PopConfirmWindow("",
                    Lean.LeanLocalization.GetTranslationText("COINS_NOT_ENOUGH"));
            }
        }
        
    }
    /// <summary>
    /// A character counts as unlocked only if its index is in playerData.charUnlocked.
    /// </summary>
    private bool HasCharUnlocked(int index)
    {
        
        List<int> unlockedChars=PersistentSingleton<CLogicController>.Instance.playerData.charUnlocked;
        
        if(unlockedChars.Contains(index))
        {
            return true;
        }
        
        
        return false;
    }
    /// <summary>
    /// Does nothing for a character that is already unlocked. Otherwise it records the unlock
    /// through Set_charUnlocked and restores the white tint that UpdateCharSeq removed. It then
    /// writes the full skill description (never "????") and spawns unlockPrefab at the
    /// "unlock_char_pos" child of the scroll view's parent.
    /// </summary>
    private void UnlockChar(int index)
    {
        if(!HasCharUnlocked(index))
        {
            PersistentSingleton<CLogicController>.Instance.playerData.charUnlocked.Add(index);
            PersistentSingleton<CLogicController>.Instance.playerData.Set_charUnlocked();
            
            // originalCharSeq is indexed by character index, so this finds the card for index
            // whatever its display position.
            originalCharSeq[index].GetChild(0).GetComponent<Image>().color=Color.white;
            
            if(skillTypes[index]!=CSpecialSkills.SkillType.NONE)
            {
                
                if(Lean.LeanLocalization.Instance.CurrentLanguage=="Chinese")
                {
                    name.text=charNames_cn[index];
                }else{
                    name.text=charNames[index];
                }
                
                
                
                name.text+=": ";
                name.text+=CSpecialSkills.DescriptionForSkillType(skillTypes[index]);
            }
            
            
            
            
            Transform unlockCharEffect=Instantiate(unlockPrefab);
            unlockCharEffect.position=scrollRect.transform.parent.
                            FindChild("unlock_char_pos").position;
        }
    }
    /// <summary>
    /// If the store manager already reports "noads" as purchased, the flag is set locally and no
    /// purchase flow starts.
    /// </summary>
    public void NoAdsButtonTapped()
    {
        
        if(SA_Singleton<UM_InAppPurchaseManager>.instance.IsProductPurchased("noads"))
        {
            PersistentSingleton<CLogicController>.Instance.playerData.noadsUnlocked=true;
            UpdateNoadsState();
            return; 
        }
        
        isRestoring=false;
        loading=ROWindowsHelper.getInstance().PopLoadingWindow("");
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+=this.OnPurchaseFlowFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase("noads");
    }
    public void Coins1000ButtonTapped()
    {
        isRestoring=false;
        // In the editor the 1000 coins are granted at once, with the same effect and popup as a
        // real purchase. The popup's callback destroys the effect.
        if(Application.isEditor){
            PersistentSingleton<CLogicController>.Instance.playerData.coins += 1000;
            NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");
            
            Transform effect=(Transform)Instantiate(buyCoinEffectPrefab,new Vector3(-1335,42,0),Quaternion.identity);
        
            PersistentSingleton<CLogicController>.Instance.uiController.
                    GetComponent<CAudioManager>().buyDone.PlayClipAtPoint(transform.position,1f);
            ROWindowsHelper.getInstance().PopConfirmWindow("",Lean.LeanLocalization.GetTranslationText("BUY_1000_WORD"),false,
                delegate(bool done) {
                    Destroy(effect.gameObject);
                });
        }else{

            
            loading=ROWindowsHelper.getInstance().PopLoadingWindow("");
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+=this.OnPurchaseFlowFinishedAction;
            SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase("1000coins");
        }
        
        
    }
    /// <summary>
    /// Follows the same sequence as the other store buttons: loading window, subscribe, purchase.
    /// The coins are added only when the finish handler sees a success.
    /// </summary>
    public void Coins2500ButtonTapped()
    {
        isRestoring=false;
        loading=ROWindowsHelper.getInstance().PopLoadingWindow("");
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+=this.OnPurchaseFlowFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase("2500coins");
        
    }
    public void Coins5000ButtonTapped()
    {
        isRestoring=false;
        loading=ROWindowsHelper.getInstance().PopLoadingWindow("");
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+=this.OnPurchaseFlowFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase("5000coins");
        
    }
    /// <summary>
    /// Unsubscribes first, then closes the loading window. On success it matches product.id:
    /// "noads" sets noadsUnlocked, the coin packs add 1000, 5000 or 2500 coins and post
    /// "CoinsChanged", and the five listed character products unlock and select that character.
    /// Success also plays the buy sound, and failure shows BUY_FAILED. During a restore neither
    /// popup appears.
    /// </summary>
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction-=this.OnPurchaseFlowFinishedAction;
        if(loading!=null)
        {
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(loading);
            loading=null;
        }
        if(result.isSuccess)
        {
            string str="";
            
             
            bool isShowEffectAndConfirmButton=true;
            if(result.product.id=="noads")
            {
                str=Lean.LeanLocalization.GetTranslationText("NOADS_UNLOCK_WORD");
            PersistentSingleton<CLogicController>.Instance.playerData.noadsUnlocked=true;
            UpdateNoadsState();
                GA.Pay(1.99, GA.PaySource.AppStore, "noads", 1, 2500); 
            }else if(result.product.id=="1000coins")
            {
                str=Lean.LeanLocalization.GetTranslationText("BUY_1000_WORD");
                
                PersistentSingleton<CLogicController>.Instance.playerData.coins += 1000;
                NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");
                GA.Pay(0.99, GA.PaySource.AppStore, "1000 coins", 1, 1000);
            }else if(result.product.id=="5000coins")
            {
                str=Lean.LeanLocalization.GetTranslationText("BUY_5000_WORD");
                
                PersistentSingleton<CLogicController>.Instance.playerData.coins += 5000;
                
                NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");
                GA.Pay(2.99, GA.PaySource.AppStore, "5000 coins", 1, 5000);
            }else if(result.product.id=="2500coins")
            {
                str=Lean.LeanLocalization.GetTranslationText("BUY_2500_WORD");
                PersistentSingleton<CLogicController>.Instance.playerData.coins += 2500;
                
                NotificationCenter.DefaultCenter.PostNotification(this, "CoinsChanged");
                GA.Pay(1.99, GA.PaySource.AppStore, "2500 coins", 1, 2500);
            }else if(result.product.id=="Alien"
                    ||result.product.id=="Chook"
                    ||result.product.id=="Blueman"
                    ||result.product.id=="Spider"
                    ||result.product.id=="Beer")
            {
                str=Lean.LeanLocalization.GetTranslationText("Purchase success. Character unlocked!");
                
                
                // index stays 0 if the product id matches no charNames entry.
                int index=0;
                for(int i=0;i<charNames.Length;i++)
                {
                    if(charNames[i]==result.product.id)
                    {
                        index=i;
                        break;
                    }
                }
                
                
                // Character purchases get a plain popup without the coin effect.
                isShowEffectAndConfirmButton=false;
                
                UnlockChar(index);
                PersistentSingleton<CLogicController>.Instance.playerData.selectedChar=index;
                ScrollRectChangeToIndex(index,false);
                
                GA.Pay(0.99, GA.PaySource.AppStore, "new char", 1, 1000);
            }
            if(!isRestoring)
            {
                if(isShowEffectAndConfirmButton)
                {
                // The effect is spawned at a fixed world position and destroyed when the popup
                // closes.
                Transform effect=(Transform)Instantiate(buyCoinEffectPrefab,
                    new Vector3(-1335,42,0),Quaternion.identity);
                ROWindowsHelper.getInstance().PopConfirmWindow("",str,false,
                delegate(bool done) {
                    Destroy(effect.gameObject);
                });
                
                }else{
                    ROWindowsHelper.getInstance().PopConfirmWindow("",str,false);
                }
            }
            
            
            UniRate.Instance.LogEvent(true);
            Debug.Log("Product " + result.product.id + " purchase Success");
            
            PersistentSingleton<CLogicController>.Instance.uiController.
                    GetComponent<CAudioManager>().buyDone.PlayClipAtPoint(transform.position,1f);
        }else{
            if(!isRestoring)
            {
                Debug.Log("Product " + result.product.id + " purchase Failed");
            
                ROWindowsHelper.getInstance().PopConfirmWindow("",Lean.LeanLocalization.GetTranslationText("BUY_FAILED"));
            }
        }
    }
    /// <summary>
    /// isRestoring is set before the restore starts, so the finish handler applies restored
    /// products without popups.
    /// </summary>
    public void RestoreButtonTapped()
    {
        isRestoring=true;
        loading=ROWindowsHelper.getInstance().PopLoadingWindow("");
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+=this.OnPurchaseFlowFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.instance.RestorePurchases();
    }
    /// <summary>
    /// Character index, not display position, of the card in view; set by ScrollRectChangeToIndex.
    /// </summary>
    int currentIndex;
    
    
    void Start () 
    {
        // This must happen before UpdateCharSeq, which lays out cards from showingSequence.
        showingSequence=CCube.showingSequence;
        
        UpdateCharSeq();
        // The unselected text keeps its starting x and sits at y 1. The selected text sits at y
        // -6.
        unselectedTextPos=new Vector3(buyButtonText.transform.localPosition.x,1,0);
        selectedTextPos=unselectedTextPos;
        selectedTextPos.y-=7;
        
        UpdateNoadsState();
        
        // A screen wider than a 0.56 width/height ratio shrinks the panel uniformly. At 768x1024
        // the ratio is 0.75, so the scale is 0.56/0.75 ≈ 0.747.
        float ratio=(float)Screen.width/Screen.height;
        float ratio2=0.56f;
        if(ratio>ratio2)
        {
            float widthScale=ratio2/ratio;
            mainPanel.GetComponent<RectTransform>().localScale=new Vector3(widthScale,widthScale,1f);
        }
        UpdateBuyOthersPrices();
        
        // Hides the restore button even when UpdateNoadsState has just shown it.
        restoreTransform.gameObject.SetActive(false);
    }
    /// <summary>
    /// Scroll content cards in their starting child order, which is taken to be character index
    /// order.
    /// </summary>
    List<Transform> originalCharSeq;
    Vector3 unselectedTextPos;
    Vector3 selectedTextPos;
    /// <summary>
    /// Assumes content child i is character i. All cards are first moved under the scroll view
    /// itself. Then each character showingSequence[i] gets the world position of the i-th original
    /// child and goes back under content, so both sibling order and layout follow the display
    /// order. Locked coin-priced characters not yet seen in a game over are tinted black.
    /// </summary>
    void UpdateCharSeq()
    {
        originalCharSeq=new List<Transform>();
        List<Vector3> originalPositions=new List<Vector3>();
        for (int i=0;i<scrollRect.content.childCount;i++)
        {
            
            Transform trans=scrollRect.content.GetChild(i);
            originalCharSeq.Add(trans);
            originalPositions.Add(trans.position);
        }
        for (int i=0;i<originalCharSeq.Count;i++)
        {
            Transform trans=originalCharSeq[i];
            // SetParent keeps world positions by default. Detaching every card first lets the
            // re-adds below build sibling order from scratch.
            trans.SetParent(scrollRect.transform);
        }
        for (int i=0;i<showingSequence.Count;i++)
        {
            int index=showingSequence[i];
            Vector3 pos=originalPositions[i];
            // With the initial sequence, position 2 takes child 2's place and holds character 19's
            // card.
            originalCharSeq[index].position=pos;
            originalCharSeq[index].SetParent(scrollRect.content);
            
            if(!HasCharUnlocked(index)
                &&showingCharCoins[showingSequence.IndexOf(index)]!=-1
                &&!PersistentSingleton<CLogicController>.Instance.playerData.charHasShownInGameover.Contains(index))
            {
                originalCharSeq[index].GetChild(0).GetComponent<Image>().color=Color.black;
            }
            
        }
        
    }
    void Update () {
	}
}
