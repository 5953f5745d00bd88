/*
 * Data holder with a single public gift code string.
 */
using UnityEngine;

public class ReqGiftCode
{
    public string giftCode;
}
