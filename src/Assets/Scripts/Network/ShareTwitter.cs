/*
 * Specializes the share flow for Twitter. The post text depends on the share type, and a post that
 * was not cancelled can earn a coin bonus limited per day. _Post spans several frames: it posts,
 * waits for SocialConnector to report completion, checks for cancellation once and grants the
 * bonus. It then waits for OK on the bonus popup, or exits directly when no bonus was given. The
 * optional start and end callbacks run around the bonus popup.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

namespace Evlelia {
	// ---------------------------------------------------------------
	// Twitter投稿クラス
	
	// ---------------------------------------------------------------
	// ゲームエンジン
	public class ShareTwitter : ShareBase {
		public delegate void CallBackAddBonus();
		// ボーナスの種類
		public enum SHARE_BONUS { DEFAULT = GlobalData.SNS_TWITTER_TYPE_NORMAL }
		// ---------------------------------------
		// プライベート変数
		private const int			ALERT_TYPE_TWITTER = 5;
		private bool				f_isCancelChecked;
		private bool				f_isAddBonus;
		private CallBackAddBonus	f_cbAddBonusStart;
		private CallBackAddBonus	f_cbAddBonusEnd;
		
		// ---------------------------------------
		// パッケージ名
		private static readonly string PACKAGE_NAME = "com.twitter.android";
		
		// ---------------------------------------
		// プロテクト関数
		public ShareTwitter() {}
		
		// ---------------------------------------
		// 開始
		override public void OnAwake() {
			base.OnAwake();
			SetName("ShareTwitter");
		}
		
		// ---------------------------------------
		// パッケージ確認
		override protected bool _CheckInstalledPackage() {
			return _CheckInstalledPackage(PACKAGE_NAME);
		}
		
		// ---------------------------------------
		// コールバック
		public void SetCallBackAddBonusStart(CallBackAddBonus func) { f_cbAddBonusStart = func; }
		public void SetCallBackAddBonusEnd(CallBackAddBonus func) { f_cbAddBonusEnd = func; }
		
		// ---------------------------------------
		// メッセージ投稿
		private void postMessage() {
			string imgPath = string.Empty;
			if(f_success == true) {
				imgPath = Application.persistentDataPath + "/image.png";
			}
			else {
				imgPath = null;
			}
			
			if(GlobalData.ShareTwitterType == GlobalData.SNS_TWITTER_TYPE_NORMAL) {
				SocialConnector.PostMessage(SocialConnector.ServiceType.TWITTER, "#昭和あるあるアプリ", "https://link.example/share", imgPath);
			}
			else {
				// For share types other than normal, the selected card's title is wrapped in 【】
				// and placed before the fixed tag text.
				string title = "【" + GlobalData.CardDataList[GlobalData.SelectCardId].Title.ToString() + "】 ";
				SocialConnector.PostMessage(SocialConnector.ServiceType.TWITTER, title + "#昭和あるあるアプリ", "https://link.example/share", imgPath);
			}
		}
		
		// ---------------------------------------
		// ポイント加算
		private bool addBonus() {
			// The post count is reset when the stored bonus date is on a different calendar day
			// from now. A bonus is paid while the count is below TwitterPostLimit, and the count
			// goes up on every call; with a limit of 3, counts 0, 1 and 2 pay TwitterPostPt and
			// the fourth post pays nothing. The date is stored only when a bonus is paid, and the
			// data is saved on every call.
			DateTime savedDate = new DateTime(GameData.GetInstance().TwitterBonusDate);
			DateTime date = new DateTime(Date.GetTime());
			if(savedDate.Year != date.Year
			|| savedDate.Month != date.Month
			|| savedDate.Day != date.Day) {
				GameData.GetInstance().PostedTwitter = 0;
			}
			
			bool isAdd = false;
			if(SystemData.TwitterPostLimit > GameData.GetInstance().PostedTwitter) {
				// ポイントを加算する
				GameData.GetInstance().CoinNum += SystemData.TwitterPostPt;
				// 管理しているデータを更新する
				GameData.GetInstance().TwitterBonusDate = date.Ticks;
				isAdd = true;
			}
			GameData.GetInstance().PostedTwitter++;
			
			GameData.GetInstance().Save();
			
			return isAdd;
		}
		
		// ---------------------------------------
		// 投稿実行
		override protected void _Post() {
			if(GetPhaseTime() == 0) {
				postMessage();
				// Cleared on the posting frame so that the cancel check and bonus grant below run
				// once per post, even though later frames keep polling.
				f_isCancelChecked = false;
			}
			else {
				// 投稿処理の終了確認待ち
				if(SocialConnector.IsPosted() == true) {
					// 途中でキャンセルしたかの確認
					if(f_isCancelChecked == false) {
						f_isCancelChecked = true;
						
						if(SocialConnector.IsCancelled() == false) {
							// ボーナスポイントを加算する
							f_isAddBonus = addBonus();
							if(f_isAddBonus == true) {
								if(f_cbAddBonusStart != null) {
									f_cbAddBonusStart();
								}
								
								GlobalData.ShowOkPopup(ALERT_TYPE_TWITTER, SystemData.TwitterPostPt);

								sound.effect.PlayOneShot("Sounds/se_money", 0, 1.0f, 1.0f, 0.0f);
							}
						}
					}
					
					// With a bonus, exit waits until the popup's OK button is pressed; without
					// one, the task exits on the first frame the post is reported done.
					if(f_isAddBonus == true) {
						// ボーナスポイント加算完了確認
						if(GlobalData.PopupOkSprite.IsButtonDecided("button_ok") == true) {
							GlobalData.HideOkPopup();

							if(f_cbAddBonusEnd != null) {
								f_cbAddBonusEnd();
							}

							SetPhase(PHASE_EXIT, false);
						}
					}
					else {
						SetPhase(PHASE_EXIT, false);
					}
				}
			}
		}
	}
}
