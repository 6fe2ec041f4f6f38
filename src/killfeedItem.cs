/*
 * Writes a kill line as rich text, with the shooter in bold and the victim in italics, so
 * Setup("A","B") shows "<b>B</b> killed <i>A</i>".
 */
using UnityEngine;
using UnityEngine.UI;

public class killfeedItem : MonoBehaviour
{


    [SerializeField]
    private Text killfeedtext;

    public void Setup(string player, string source){
        killfeedtext.text = "<b>" + source + "</b>" + " killed " + "<i>" + player + "</i>";
    }
}
