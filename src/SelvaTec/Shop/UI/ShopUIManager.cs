namespace SelvaTec.Shop.UI
{
    public class ShopUIManager : UnityEngine.MonoBehaviour {}
}
