using System;
using System.Collections.Generic;
using UnityEngine;

public class Console : MonoBehaviour
{

    private const int mBufferLimit = 20; //console message buffer line limit
    private const int mInGameLimit = 20; //console message buffer line limit
    private const int mCharLimit = 128; //character limit per message
    private bool mEnabled;
    private float mCursorTime;

    private List<string> mMessageBuffer = new List<string>();
    private string mCurrentMsg = string.Empty;

    private GUIStyle mStyle = new GUIStyle();
    private GUIStyle mMouseOver = new GUIStyle();

    public static Console Instance { get; private set; }

    //users call this function to post a message to the console. For example, Console.Write(this.ToString() + ": " + "Created");
    public static void Write(string msg)
    {
        // Requires a Console whose Awake has run; if none has, Instance is null and this throws.
        Instance.sendMessage(msg);
    }

    void Awake()
    {
        if (Instance != null)
        {
            // A second console does not register, so Instance keeps pointing at the first one.
            Debug.Log("ERROR: Cannot have more than one console in the scene!!!");
            return;
        }
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        //Initialize graphical display stuff
        mStyle.font = Resources.Load("helvetica") as Font;
        // Font size scales with the screen, e.g. a 1080-pixel-high screen gives 1080 / 30 = 36.
        mStyle.fontSize = Screen.height / 30;
        mStyle.wordWrap = true;
        mStyle.normal.textColor = Color.black;

        mMouseOver.font = Resources.Load("helvetica") as Font;
        mMouseOver.fontSize = Screen.height / 30;
        mMouseOver.normal.textColor = Color.white;
        mMouseOver.normal.background = Resources.Load("quit_text_bg") as Texture2D;
    }

    // Update is called once per frame
    void Update()
    {
        // Cursor blink stuff
        mCursorTime += Time.deltaTime;


        //Take keyboard input. If we're click the text area to access the console, take text input into the input buffer
        if (mEnabled)
        {
            string inputStr = Input.inputString;
            inputStr = string.Empty;

            //Enable Cursor if we've taken any input
            if (inputStr.Length > 0)
            {
                // Zeroing the timer makes the cursor show right after a key, since 0 % 1 falls in
                // the "_" half.
                mCursorTime = 0.0f;
            }

            foreach (char c in inputStr)
            {
                //Backspace deletes
                if (c == "\b"[0])
                {
                    if (mCurrentMsg.Length > 0)
                    {
                        // Backspace on an empty line is ignored.
                        mCurrentMsg = mCurrentMsg.Substring(0, mCurrentMsg.Length - 1);
                    }
                }
                //Return sends input to the message buffer
                else if (c == "\n"[0] || c == "\r"[0])
                {
                    // Empty lines are never sent to the buffer.
                    if (mCurrentMsg != string.Empty)
                    {
                        if (mCurrentMsg[0] == '/')
                        {
                            sendMessage(mCurrentMsg);
                        }
                        else
                        {
                            sendMessage(mCurrentMsg);
                        }
                        mCurrentMsg = string.Empty;
                    }
                }
                else
                {
                    //don't allow the line to start with a space
                    bool isSpace = (mCurrentMsg == string.Empty && c == ' ');

                    //Put the current Character  on the screen, but only if we haven't reached our char limit
                    if (!isSpace && mCurrentMsg.Length < mCharLimit)
                    {
                        // Characters past 128 are dropped, and a leading space is never stored.
                        mCurrentMsg += c;
                    }
                }
            }
        }
        else
        {
            //Empty message
            mCurrentMsg = string.Empty;
        }
    }

    /// <summary>
    /// Keeps at most 20 messages, dropping oldest first; the 21st message removes the first.
    /// </summary>
    private void sendMessage(string msg)
    {
        //Add msg to buffer
        mMessageBuffer.Add(msg);

        //Crop bufferstring at certain length
        while (mMessageBuffer.Count > mBufferLimit)
        {
            //Remove oldest message
            mMessageBuffer.RemoveAt(0);
        }
    }

    void OnGUI()
    {
        //Determine dimensions of data grid
        Vector2 textSize = new Vector2(Screen.width, mStyle.fontSize);

        if (mEnabled)
        {
            mStyle.normal.textColor = Color.black;

            //Draw input field
            Rect inputRect = new Rect(0, Screen.height - textSize.y, textSize.x, textSize.y);

            mStyle.alignment = TextAnchor.LowerLeft;

            mStyle.clipping = TextClipping.Clip;

            // The cursor alternates every half second between "_" and a non-breaking space.
            string cursor = (mCursorTime % 1.0f < 0.5f) ? "_" : char.ConvertFromUtf32(160);

            //Have the current line take a pecentage of the total space
            GUI.Label(new Rect(0, inputRect.y, textSize.x, textSize.y), mCurrentMsg.ToUpper() + cursor, mStyle);

            //Reset clipping
            mStyle.clipping = TextClipping.Overflow;

            mStyle.alignment = TextAnchor.UpperLeft;

            //Theoretically the size should match exactly
            string msg = string.Empty;
            int msgDraw = (mEnabled) ? mMessageBuffer.Count : Mathf.Min(mInGameLimit, mMessageBuffer.Count);
            int msgStart = (mEnabled) ? 0 : Mathf.Max(mMessageBuffer.Count - mInGameLimit, 0);

            for (int i = msgStart; i < (msgStart) + msgDraw; ++i)
            {
                if (i != msgStart)
                {
                    msg += "\n";
                }
                msg += mMessageBuffer[i];
            }

            mStyle.alignment = TextAnchor.LowerLeft;

            //Clip so that it's all in a bounding box
            mStyle.clipping = TextClipping.Clip;

            // The log box is 20 lines tall and sits directly above the input line. At a font size
            // of 36 on a 1080-pixel screen it starts at y = 1080 - 36 * 21 = 324 and is 720 high.
            // Lower-left alignment with clipping keeps the newest lines at the bottom and cuts the
            // oldest at the top.
            GUI.Label(new Rect(0, Screen.height - (textSize.y * (1 + mBufferLimit)), textSize.x, textSize.y * mBufferLimit), msg.ToUpper(), mStyle);

            //Reset clipping
            mStyle.clipping = TextClipping.Overflow;

            mStyle.alignment = TextAnchor.UpperLeft;
        }
    }
}
