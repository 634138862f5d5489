/*
 * Wraps the platform's store and device calls for the game. Calls that get an answer (product
 * refresh, purchase, restore, alert click) pass a callback that only queues an action. The hidden
 * MonoBehaviour made by Init runs those actions in Update, and that is where the static events are
 * raised. RefreshShop fills the product list that Buy later indexes into, so Buy needs a
 * successful refresh first.
 */
using System;
using System.Collections.Generic;
using PlatformServices;
using UnityEngine;

namespace Incoming.SDK
{
    /// <summary>
    /// Bridge to the phone's store, alerts, notifications, sharing and analytics. Platform answers
    /// are queued and raised through the static events in Update, on the game's frames.
    /// </summary>
    public class Native : MonoBehaviour
    {
        public static Native instance;

        public static event Action<string> OnShopRefreshed;
        public static event Action<string> OnBuy;
        public static event Action<int> OnAlertViewClicked;

        public bool HasShopRefreshed { get; set; }
        public bool isShopRefreshing { get; set; }

        // product ids in the order of the last refresh answer: Buy takes an index into it
        private List<string> products = new List<string>();
        private Queue<Action> answers = new Queue<Action>();

        public static void Init()
        {
            if (instance == null)
            {
                GameObject temp = new GameObject("Native");
                DontDestroyOnLoad(temp);
                instance = temp.AddComponent<Native>();
            }
        }

        public void RefreshShop(string[] _productIDs)
        {
            // While isShopRefreshing is true, later calls return at once without asking the store.
            if (isShopRefreshing)
            {
                return;
            }
            isShopRefreshing = true;
            PlatformStore.RequestProducts(_productIDs, _answer => Post(() =>
            {
                string[] items = _answer.Split(';');
                // A successful answer starts with OK and then alternates a product id with one
                // more entry, and only the ids are kept, in order. For example, "OK;a;1;b;2" gives
                // [a, b], and a trailing id with nothing after it is dropped. Any other answer
                // leaves the earlier list as it is.
                if (items[0] == "OK")
                {
                    products.Clear();
                    for (int i = 1; i + 1 < items.Length; i += 2)
                    {
                        products.Add(items[i]);
                    }
                }
                // The raw answer is passed on whether it was OK or not.
                if (OnShopRefreshed != null)
                {
                    OnShopRefreshed(_answer);
                }
            }));
        }

        public void Buy(int _refIndex)
        {
            // An index outside the last refreshed list throws before the store is asked.
            PlatformStore.Purchase(products[_refIndex], PostBuy);
        }

        public void Restore()
        {
            // Restore answers reach listeners through the same OnBuy event as purchases.
            PlatformStore.Restore(PostBuy);
        }

        public void ShowAlert(string _title, string _message, string _yes, string _no, string[] _others)
        {
            // Button order is yes, then no when given, then the others. The index the platform
            // reports is passed to OnAlertViewClicked unchanged.
            List<string> buttons = new List<string>();
            buttons.Add(_yes);
            if (_no != null)
            {
                buttons.Add(_no);
            }
            if (_others != null)
            {
                buttons.AddRange(_others);
            }
            PlatformDevice.ShowAlert(_title, _message, buttons.ToArray(), _index => Post(() =>
            {
                if (OnAlertViewClicked != null)
                {
                    OnAlertViewClicked(_index);
                }
            }));
        }

        public void ShowNotification(DateTime _time, string _title, string _body)
        {
            PlatformDevice.ScheduleNotification(_time, _title, _body);
        }

        public void ClearNotifications()
        {
            PlatformDevice.ClearNotifications();
        }

        public void Share(string _text, string _url, string _file)
        {
            // Qualified with global:: because Share here would name this method. The path needs
            // Share.Init to have set the folder, or Path.Combine gets null and throws.
            PlatformDevice.Share(_text, _url, global::Incoming.SDK.Share.GetFilePath(_file));
        }

        public void CancelShare()
        {
            PlatformDevice.CancelShare();
        }

        public void OpenURL(string _url)
        {
            PlatformDevice.OpenURL(_url);
        }

        public void GotoShop()
        {
            PlatformDevice.OpenStorePage();
        }

        public void RecordEvent(string _eventName, params object[] _eventParams)
        {
            PlatformDevice.LogEvent(_eventName, _eventParams);
        }

        public void AskForPermision()
        {
            PlatformDevice.RequestPermission();
        }

        private void PostBuy(string _answer)
        {
            Post(() =>
            {
                if (OnBuy != null)
                {
                    OnBuy(_answer);
                }
            });
        }

        private void Post(Action _action)
        {
            // The lock lets callbacks post from any thread while Update drains the queue.
            lock (answers)
            {
                answers.Enqueue(_action);
            }
        }

        void Update()
        {
            while (true)
            {
                Action action;
                lock (answers)
                {
                    if (answers.Count == 0)
                    {
                        return;
                    }
                    action = answers.Dequeue();
                }
                // Runs outside the lock. An action queued while another runs is still run in this
                // same Update.
                action();
            }
        }
    }
}
