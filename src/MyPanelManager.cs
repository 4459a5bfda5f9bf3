/*
 * Wraps FairyGUI package and component handling. CreatePanel passes its creation step to
 * AddPackage as a callback, so a component is built only after its package was added and its
 * assets loaded. OnCreatePanel then sizes the component to GRoot and hands it to the caller.
 * CreateObj instead builds a component synchronously and adds it to GRoot itself. RemovePackage
 * removes a package only if it is found by name.
 */
using FairyGUI;
using System;
using UnityEngine;

//这是一个FGUI面板管理类，释放了多个方法：
//1、加载包创建面板
//2、创建面板
//3、创建单个对象
//4、卸载包
//可以用来管理周围界面的创建及对象创建等
public class MyPanelManager : Singleton<MyPanelManager>
{
    //添加包并创建
    public void AddPackage(string packName, Action action)
    {
        // A null or empty name does nothing. If UIPackage.AddPackage returns null, the callback is
        // skipped and only a log line is written.
        if (string.IsNullOrEmpty(packName))
            return;
        UIPackage package = UIPackage.AddPackage(packName);
        if (package != null)
        {
            package.LoadAllAssets();
            if (action != null)
            {
                action();
            }
        }
        else
        {
            Debug.Log(packName + "加载失败！");
        }
    }
    //创建UI
    public void CreatePanel(string packName, string comName, Action<GComponent> call, bool bAsync = true)
    {
        if (string.IsNullOrEmpty(packName) || string.IsNullOrEmpty(comName))
            return;
        //执行委托（异步或同步创建）
        Action createPanel = () =>
         {
             if (bAsync)
             {
                 UIPackage.CreateObjectAsync(packName, comName, (GObject obj) =>
                 {
                     OnCreatePanel(packName, call, obj.asCom);
                 });
             }
             else
             {
                 var view = UIPackage.CreateObject(packName, comName);
                 OnCreatePanel(packName, call, view.asCom);
             }
         };
        //添加包，执行委托
        AddPackage(packName, createPanel);
    }
    //创建UI
    void OnCreatePanel(string packName, Action<GComponent> call, GComponent mainView)
    {
        // The view is named after the package rather than the component. It is resized to the root
        // and tied to it with a Size relation so it follows later root resizes. It is not added to
        // GRoot here; the callback decides where it goes.
        mainView.name = packName;
        mainView.gameObjectName = packName;
        mainView.fairyBatching = true;
        mainView.SetSize(GRoot.inst.width, GRoot.inst.height);
        mainView.AddRelation(GRoot.inst, RelationType.Size);
        if (call != null)
        {
            call(mainView);
        }
    }
    //创建一个FGUI对象
    public GComponent CreateObj(string packName, string comName)
    {
        if (string.IsNullOrEmpty(packName) || string.IsNullOrEmpty(comName))
            return null;
        GComponent com = null;
        if (!string.IsNullOrEmpty(comName))
        {
            var gObj = UIPackage.CreateObject(packName, comName);
            if (gObj != null)
            {
                com = gObj.asCom;
                com.fairyBatching = true;
                com.SetSize(GRoot.inst.width, GRoot.inst.height);
                com.AddRelation(GRoot.inst, RelationType.Size);
                // Unlike CreatePanel, this path parents the component to GRoot immediately and
                // returns it, or returns null if creation failed.
                GRoot.inst.AddChild(com);
            }
        }
        return com;
    }
    //卸载包
    public void RemovePackage(string packageIdOrName)
    {
        // The lookup is by name only, so nothing is removed when the argument does not match a
        // loaded package name.
        if (UIPackage.GetByName(packageIdOrName) != null)
        {
            UIPackage.RemovePackage(packageIdOrName);
        }
    }
}
