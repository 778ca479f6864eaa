//------------------------------------------------------------------------------
// ユーザーメッセージデータ
//------------------------------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Lazily created shared holder for message records. The list is also created lazily, so any method
/// here may run before anything has been added.
/// </summary>
public class UserMessageData
{
    //---------------------------------------------------------------------------
    private static UserMessageData instance;
    //---------------------------------------------------------------------------
    private List<Data> list;
    //---------------------------------------------------------------------------
    private DateTime lastdate;
    //---------------------------------------------------------------------------
    public UserMessageData()
    {

    }
    //---------------------------------------------------------------------------
    public static UserMessageData Get()
    {
        // The first call creates the instance and runs Load on it before returning it. Every later
        // call returns that same object.
        if(instance==null)
        {
            instance = new UserMessageData();
            instance.Load();
        }
        return instance;
    }
    //---------------------------------------------------------------------------
    public void clear()
    {
        // Either branch leaves list non-null and empty, so after clear the getters work on the
        // stored list rather than a fresh one.
        if(list!=null)
        {
            list.Clear();
        }
        else
        {
            list = new List<Data>();
        }
    }

    //---------------------------------------------------------------------------
    public void addMessage(Data _data)
    {
        if(list==null)
        {
            list = new List<Data>();
        }
        list.Add(_data);
    }
    //---------------------------------------------------------------------------
    public List<Data> getMessageList()
    {
        // While nothing has been added, this returns a new empty list. Adding to that returned
        // list stores nothing in this object.
        return (list!=null)? list : new List<Data>();
    }
    //---------------------------------------------------------------------------
    public List<Data> getUnreadMessageList()
    {
        // A new list is built on each call, so callers can change it without touching the stored
        // messages.
        List<Data> readList = new List<Data>();

        if( list!=null )
        {
            foreach( Data data in list )
            {
                // A record is picked only when receipt is exactly 0. Any other value, negatives
                // included, leaves it out.
                if(data.receipt==0)
                {
                    readList.Add(data);
                }
            }
        }

        return readList;
    }
    //------------------------------------------------------------------------------
    public void Load()
    {
    }
    //------------------------------------------------------------------------------
    public void Save()
    {
    }

    //---------------------------------------------------------------------------
    public struct Data
    {
        /// <summary>
        /// Data is a struct, so records are held and returned by value. Changing a field on an item
        /// taken from a returned list does not change the copy stored here.
        /// </summary>
        public string	messageId;
        public string	title;
        public string	body;
        public string	time;
        public int		receipt;
        public int		protect;
        public int      gift_target_type;
        public int      gift_target_id;
        public int      gift_target_count;
    }
}
