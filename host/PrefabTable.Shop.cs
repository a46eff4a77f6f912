// The gift box's collect button and the shop's gem page with its pack rows.
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        static void GiftAndGemShop(GiftPanel gift, ShopPanel shop)
        {
            Under(gift.Container, gift.CollectButton);
            Wire(gift.CollectButton.gameObject, gift, "Collect");
            Under(shop.Shops, shop.GemShop);
        }

        static void GemShopRow(GemShopRow row)
        {
            Wire(row.BuyButton.gameObject, row, "Buy");
        }
    }
}
