/*
 * Declares a UIBase panel with no members of its own, so all of its behaviour comes from UIBase.
 */
using UnityEngine;

public class ReadyGoUI : UIBase
{

}
