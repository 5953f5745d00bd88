/*
 * Holds a shared string key for a change message.
 */
using UnityEngine;

public class MessageTypeDefine {


    public static string CHANGE_STH = "changesth";

}
