/*
 * Holds one store product, built from a bare SKU, copied from another item, or read from a JSON
 * node of an inventory answer. The JSON constructor keeps the raw price text and derives an
 * integer price and a currency symbol from it.
 */
using System;
using UnityEngine;
using Norbevex.Bazaar.NiceJson;


namespace Norbevex.Bazaar
{
	public class BazaarItemInfo
	{
		public string sku;
		public string title;
		public string priceString;
		public int price;
		public BazaarItemType type;
		public string description;
		/// <summary>
		/// SetNull does not reset this field; it changes only when the JSON price has more than one
		/// space-separated word.
		/// </summary>
		public string currencySymbol = "";

		/// <summary>
		/// SetNull gives every other field its empty default before the SKU is stored.
		/// </summary>
		public BazaarItemInfo(string sku)
		{
			SetNull();
			this.sku = sku;
		}

		public BazaarItemInfo(BazaarItemInfo otherItem)
		{
			if (otherItem == null)
			{
				SetNull();
				return;
			}
			this.sku = otherItem.sku;
			this.title = otherItem.title;
			this.priceString = otherItem.priceString;
			this.price = otherItem.price;
			this.type = otherItem.type;
			this.description = otherItem.description;
			this.currencySymbol = otherItem.currencySymbol;

		}

		/// <summary>
		/// Reads only the keys that are present and leaves the rest unset. sku comes from
		/// productId, and any type other than "subs" becomes Consumable.
		/// </summary>
		public BazaarItemInfo(JsonNode data)
		{

			if (data == null)
			{
				SetNull();
				return;
			}

			if (data.ContainsKey("title"))
			{
				title = (string)data["title"];
			}
			if (data.ContainsKey("price"))
			{
				priceString = (string)data["price"];
		
				price = ConvertPriceTextToInt(priceString);


				// The last space-separated word becomes currencySymbol; a price with no space
				// leaves it unchanged.
				string[] priceParts = priceString.Split(' ');
				if (priceParts != null && priceParts.Length > 1)
				{
					currencySymbol = priceParts[priceParts.Length-1];
				}		
			}
			if (data.ContainsKey("type"))
			{
				if ((string)data["type"] == "subs")
				{
					type = BazaarItemType.Subscription;
				}
				else
				{
					type = BazaarItemType.Consumable;
				}
			}
			if (data.ContainsKey("description"))
			{
				description = (string)data["description"];
			}
			if (data.ContainsKey("productId"))
			{
				sku = (string)data["productId"];
			}
		}

		/// <summary>
		/// Maps Persian digits (code points 1776–1785) and Arabic-Indic digits (1632–1641) to
		/// '0'–'9'. Persian five, 1781, gives 1781 − 1776 = 5, then 48 + 5 = 53, which is '5'. Any
		/// other character, ASCII digits included, returns a space as a no-digit marker.
		/// </summary>
		private char ConvertArabicPersianNumberToEnglish(char numberText)
		{
			int numberEngStart = 48;
			int numberPersianStart = 1776;
			int numberArabicStart = 1632;
			int number = numberText;
			
			int digitValue = number - numberPersianStart;
			if (digitValue > -1 && digitValue<10)
			{
				return ((char)(numberEngStart + digitValue));
			}
			digitValue = number - numberArabicStart;
			if (digitValue > -1 && digitValue < 10)
			{
				return ((char)(numberEngStart + digitValue));
			}

			return ' ';
		} 

		/// <summary>
		/// Keeps only the converted digits, so separators and currency text are dropped. Persian
		/// digits one, two, zero, zero, zero with a comma and a currency word give 12000. No digits
		/// gives 0, and Int32.Parse throws if the digits exceed the int range.
		/// </summary>
		private int ConvertPriceTextToInt(string priceText)
		{
			string numberString = "";
			for(int i=0; i< priceText.Length; i++)
			{
				char digit = ConvertArabicPersianNumberToEnglish(priceText[i]);
				if (digit != ' ')
				{
					numberString = numberString + digit.ToString();
				}
			}
			if (!string.IsNullOrEmpty(numberString))
			{
				return Int32.Parse(numberString);
			}
			return 0;
		}

		public override string ToString()
		{
			return "title: " + this.title + " , priceString: " + this.priceString + " , price: " + this.price + " , type: " + this.type + " , description: " + this.description + " , sku : " + sku;
		}

		public void SetNull()
		{
			sku = "";
			title = "";
			priceString = "";
			price = 0;
			type = BazaarItemType.Consumable;
			description = "";
		}
	}
}
