//------------------------------------------------------------------------------
// 運営からのお知らせデータ
//------------------------------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazily created shared holder for news records. Unlike the message holder, getMessageList returns
/// null until something has been added.
/// </summary>
public class UserNewsData
{
    //---------------------------------------------------------------------------
    private static UserNewsData instance;
    //---------------------------------------------------------------------------
    private List<Data> list;
    //---------------------------------------------------------------------------
    public UserNewsData()
    {

    }
    //---------------------------------------------------------------------------
    public static UserNewsData Get()
    {
        if(instance==null)
        {
            instance = new UserNewsData();
        }
        return instance;
    }
    //---------------------------------------------------------------------------
    public void clear()
    {
        if(list!=null)
        {
            list.Clear();
            list = null;
        }
        // clear drops the list and also resets the shared instance, so the next Get builds a new,
        // empty object. A reference taken earlier still works but is no longer the shared one.
        instance = null;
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
        // Returns the stored list itself, or null if nothing was added. Changes a caller makes to
        // it alter the held data.
        return list;
    }
    //---------------------------------------------------------------------------
    public struct Data
    {
        public int		status;
        public int		type;
        public string text;
    }
}
