/*
 * Redeems a code by posting it as a form field to a fixed endpoint and applying the rewards the
 * reply lists. Both entry points start the SetCDKey coroutine, which clears isDone and waits for
 * the request. A successful reply goes to Analyze, which either credits rewards and fills
 * redeemTexts or turns a status code into an error message. The stored callback gets 0 with an
 * empty string on success and 1 with the message on failure, and callers can also poll isDone and
 * error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// CD密钥
/// </summary>
public class KCDKey : MonoBehaviour, IAsync
{
    public static KCDKey Instance;
    string url = "http://redeem.example/index.php/Index/doExcode";
    string getURL = "http://redeem.example/index.php/Index/doExcode";
    bool _isDone;
    public bool isDone { get { return _isDone; } }

    string _error;
    public string error { get { return _error; } }

    string _text;
    string[] _redeemTexts;
    public string[] redeemTexts { get { return _redeemTexts; } }

    /// <summary>
    /// Set only by SetCdKey; the cdKey setter reuses whatever callback an earlier call stored.
    /// </summary>
    Action<int, string> _callback;

    public string cdKey
    {
        set
        {
            StartCoroutine(SetCDKey(value));
        }
    }

    public void SetCdKey(string cdKey, Action<int, string> callback)
    {
        _callback = callback;

        StartCoroutine(SetCDKey(cdKey));
    }

    IEnumerator SetCDKey(string code)
    {
        _isDone = false;
        string urlParams = string.Format("code={0}", code);
        WWW www = new WWW(url, Encoding.UTF8.GetBytes(urlParams));
        yield return www;
        _error = www.error;
        _text = www.text;

        if (string.IsNullOrEmpty(www.error)) {
            Analyze(www.text);
        } else {
            _error = "网络错误";
            if (_callback != null) _callback(1, _error);
        }

        _isDone = true;
    }

    void Analyze(string text)
    {
        // A reply with a comma is a list of id:amount items, e.g. "coin:100,gem:5,12:1" adds 100
        // coins and 5 stones and buys product 12 once if the shop has it.
        if (text.Contains(",")) {
            List<string> redeemTextList = new List<string>();
            string[] files = text.Split(',');
            for (int i = 0; i < files.Length; i++)
            {
                // Each applied item adds two redeemTexts entries, an icon name and then the amount
                // text; unknown product IDs add nothing.
                string[] pairs = files[i].Split(':');
                if (pairs[0] == "coin")
                {
                    redeemTextList.Add("coinPack2");
                    redeemTextList.Add(pairs[1]);
                    KGameState.Coin += KUtils.ToInt(pairs[1]);
                }
                else if (pairs[0] == "gem")
                {
                    redeemTextList.Add("stonePack2");
                    redeemTextList.Add(pairs[1]);
                    KGameState.Stone += KUtils.ToInt(pairs[1]);
                }
                else
                {
                    KShopProduct product = KShop.Instance.GetProductByID(KUtils.ToInt(pairs[0]));
                    if (product)
                    {
                        redeemTextList.Add(product.iconName);
                        redeemTextList.Add(pairs[1]);
                        product.Buy(KUtils.ToInt(pairs[1]));
                    }
                }
            }
            _redeemTexts = redeemTextList.ToArray();
            if (_callback != null) _callback(0, string.Empty);
        } else {
            // A reply without a comma is read as a status code from 1 to 5, each with its own
            // message; any other text gets a generic one.
            switch (text)
            {
                case "1":
                    _error = "兑换码为空";
                    break;
                case "2":
                    _error = "兑换码不存在";
                    break;
                case "3":
                    _error = "兑换码已经使用";
                    break;
                case "4":
                    _error = "兑换码已经过期";
                    break;
                case "5":
                    _error = "数据库未连接";
                    break;
                default:
                    _error = "未知错误";
                    break;
            }
            if (_callback != null) _callback(1, _error);
        }
    }


    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }
}
