using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using SelvaTec.MultiPlay.NetData;
using SelvaTec.Service;

namespace SelvaTec.Common
{
	/// <summary>
	/// Small helpers shared by the scenes: component lookup, the store pages of the maker's other
	/// games, the ad reward draw, the network message envelope and UI layout.
	/// </summary>
	public static class CommonUtil
	{
		private const string WOB_URL = "http://links.example/wob";
		private const string CHEF_URL = "http://links.example/chef";

		/// <summary>
		/// Null when the object has no such component, or there is no object.
		/// </summary>
		public static T GetComponent<T>(GameObject go) where T : UnityEngine.Component
		{
			if (go == null)
				return null;
			return go.GetComponent<T>();
		}

		public static void ConnectToWOB()
		{
			Application.OpenURL(WOB_URL);
		}

		public static void ConnectToChef()
		{
			Application.OpenURL(CHEF_URL);
		}

		/// <summary>
		/// The bonus an ad gives on the result screen: a box with BOX_PROP odds, four times the
		/// coins with COIN_X4 odds, otherwise twice the coins.
		/// </summary>
		public static CommonData.ADRewardType GetReward()
		{
			float r = Random.value;
			if (r < CommonData.BOX_PROP)
				return CommonData.ADRewardType.BOX;
			if (r < CommonData.BOX_PROP + CommonData.COIN_X4)
				return CommonData.ADRewardType.COINx4;
			return CommonData.ADRewardType.COINx2;
		}

		#region Network
		/// <summary>
		/// Wraps the payload in a GameMessage for the given target and sends it to every other
		/// member of the room; ByteToObject reads it back.
		/// </summary>
		public static bool SendReliableData(CommonNetData.TARGET target, CommonNetData.PLAY play, object data = null)
		{
			return GameServiceManager.Instance.SendReliableData<GameMessage>(GameMessage.Message(target, play, data));
		}

		public static bool SendData(CommonNetData.TARGET target, CommonNetData.PLAY play, object data)
		{
			return GameServiceManager.Instance.SendData<GameMessage>(GameMessage.Message(target, play, data));
		}

		public static byte[] ObjectToByte(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
#pragma warning disable SYSLIB0011
				new BinaryFormatter().Serialize(stream, obj);
#pragma warning restore SYSLIB0011
				return stream.ToArray();
			}
		}

		public static T ByteToObject<T>(byte[] buff)
		{
			using (MemoryStream stream = new MemoryStream(buff))
			{
#pragma warning disable SYSLIB0011
				return (T)new BinaryFormatter().Deserialize(stream);
#pragma warning restore SYSLIB0011
			}
		}
		#endregion

		/// <summary>
		/// Nicks longer than len are cut to len characters and end in "..".
		/// </summary>
		public static string CutNick(string nick, int len)
		{
			if (nick == null || nick.Length <= len)
				return nick;
			return nick.Substring(0, len) + "..";
		}

		public static void SetRectPosition(RectTransform rect, float y)
		{
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, y);
		}
	}
}
