/*
 * Places up to four player avatars in a vertical column of rows and marks the top places with
 * badges. PlayerAvatar and PlayerAvatarRect are indexed by player slot, while RankPos and Badges
 * are indexed by row, so a slot's avatar can be moved to any row. InitAvatar resets everything to
 * hidden, SetAvatar loads and places one avatar, and UpdateOrder moves it when the order changes.
 */
namespace SelvaTec.MultiPlay.UI {
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using SelvaTec.Common;

    public class MPUIPlayerAvatarManager : BaseMPUIManager {

        public SpriteLoader[] PlayerAvatar;
        public RectTransform[] PlayerAvatarRect;
        public Image[] Badges;

        /// <summary>
        /// Four rows, each an offsetMin/offsetMax pair giving a box 110 wide and 96 tall, with rows
        /// about 155 units apart; row indexes must be 0 to 3.
        /// </summary>
        private Vector2[][] RankPos = new Vector2[][]{
            new Vector2[] { new Vector2(0.5f, -132), new Vector2(110.5f, -36) },
            new Vector2[] { new Vector2(0.5f, -288), new Vector2(110.5f, -192) },
            new Vector2[] { new Vector2(0.5f, -442), new Vector2(110.5f, -346) },
            new Vector2[] { new Vector2(0.5f, -597), new Vector2(110.5f, -501) }
        };
        public MPUIPlayerAvatarManager() { }

        /// <summary>
        /// Badges is read with the same index, so it needs at least as many entries as
        /// PlayerAvatar.
        /// </summary>
        public void InitAvatar() {
            for (int i = 0, iMax = this.PlayerAvatar.Length; i < iMax; ++i) {
                SpriteLoader player = this.PlayerAvatar[i];
                player.Init();
                player.gameObject.SetActive(false);
                player.SetEmotionVisible(false);
                this.Badges[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves slot userNumber's avatar to row rankIndex and shows that row's badge: FIRST,
        /// SECOND and THIRD load gold, silver and bronze sprites, and NONE hides it again.
        /// </summary>
        public void UpdateOrder(int userNumber, int rankIndex, CommonData.Rank rank) {
            RectTransform parent = this.PlayerAvatarRect[userNumber];
            Vector2[] pos = this.RankPos[rankIndex];
            parent.offsetMin = pos[0];
            parent.offsetMax = pos[1];

            Image badge = this.Badges[rankIndex];
            badge.gameObject.SetActive(true);
            string badgePath = string.Empty;
            switch (rank) {
                case CommonData.Rank.FIRST:
                    badgePath = "Image/Multi/gold_icon";
                    break;
                case CommonData.Rank.SECOND:
                    badgePath = "Image/Multi/silver_icon";
                    break;
                case CommonData.Rank.THIRD:
                    badgePath = "Image/Multi/bronze_icon";
                    break;
                case CommonData.Rank.NONE:
                    badge.gameObject.SetActive(false);
                    break;

            }
            // Only a chosen path loads a sprite; SetNativeSize then resizes the image to it.
            if (!String.Empty.Equals(badgePath)) {
                badge.sprite = Resources.Load<Sprite>(badgePath);
                badge.SetNativeSize();
            }
        }

        /// <summary>
        /// Returns null for an index past the end of the array.
        /// </summary>
        public Sprite GetAvatar(int i) {
            Sprite sprite = null;
            if (i < this.PlayerAvatar.Length) {
                sprite = this.PlayerAvatar[i].GetSprite();
            }
            return sprite;
        }

        /// <summary>
        /// i picks the row and idx the slot; isMe hides the distance label on the local player's
        /// avatar.
        /// </summary>
        public void SetAvatar(int i, int idx, string path, bool isMe = false) {
            if (idx < this.PlayerAvatar.Length) {
                SpriteLoader player = this.PlayerAvatar[idx];
                player.gameObject.SetActive(true);
                player.Load(idx, path);
                if (isMe) {
                    player.HideDistance();
                }
                this.SetPosition(i, idx);
            }
        }

        private void SetPosition(int i, int userNumber) {
            RectTransform parent = this.PlayerAvatarRect[userNumber];
            Vector2[] pos = this.RankPos[i];
            parent.offsetMin = pos[0];
            parent.offsetMax = pos[1];
        }

        /// <summary>
        /// Out-of-range indexes are ignored here and in the two setters below.
        /// </summary>
        public void SetDistance(int i, string str) {
            if (i < this.PlayerAvatar.Length) {
                SpriteLoader player = this.PlayerAvatar[i];
                player.SetDistance(str);
            }
        }

        public void SetDisconnected(int i) {
            if (i < this.PlayerAvatar.Length) {
                SpriteLoader player = this.PlayerAvatar[i];
                player.SetDisconnected();
            }
        }

        public void SetEmotion(int i, SelvaTec.Common.CommonData.EMOTION emo) {
            if (i < this.PlayerAvatar.Length) {
                SpriteLoader player = this.PlayerAvatar[i];
                player.SetEmotion(emo);
            }
        }

    } // class end.
}
