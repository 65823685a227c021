/*
 * Fetches url once at Start with WWW and logs the response text together with its number of
 * newline-separated lines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoaderFtp : MonoBehaviour
{

    public string url = "http://203.0.113.10:88/MM.png";
    List<string> myText = new List<string>();

    // Use this for initialization
    IEnumerator Start()
    {
        WWW www = new WWW(url);

        yield return www;

        string loadText = www.text;
        string[] newText = loadText.Split('\n');

        Debug.Log(loadText + " \n"+ newText.Length);
    }
}
