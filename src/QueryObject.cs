using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QueryObject
{
    static bool useComponents = false;

    /// <summary>
    /// 双号分隔过滤者和被过滤者
    /// </summary>
    /// <param name="path"></param>
    public static void ObjFind(string path)
    {
        // init runs ahead of the empty check, so the first call builds the type table even when
        // the path is empty.
        init();

        if (string.IsNullOrEmpty(path)) { return; }

        // Only the first two parts are read: 'Player:Rigidbody' gives path 'Player' and component
        // 'Rigidbody', and any further ':' section is ignored.
        string[] pathTree = path.Split(new char[] { ':' });
        string path_1 = pathTree[0];

        string containChildrenName = string.Empty;
        bool useContainChildrenName = false;
        if (path_1.Contains("/*"))
        {
            string[] forkBefore = path_1.Split(new string[] { "/*" }, StringSplitOptions.None);
            path_1 = forkBefore[0];
            containChildrenName = forkBefore[1];
            useContainChildrenName = true;
        }

        // The previous selection is dropped on every call, even when the new query finds nothing.
        foundGOs.Clear();
        foundComponents.Clear();
        GameObject gameObject = GameObject.Find(path_1);
        if (useContainChildrenName)
        {
            // With no parent path the filter is matched only against the active scene's root
            // objects, not deeper objects.
            if (string.IsNullOrEmpty(path_1))
            {
                Scene scene = SceneManager.GetActiveScene();
                GameObject[] go_Array = scene.GetRootGameObjects();
                foreach (var go in go_Array)
                {
                    if (go.name.Contains(containChildrenName))
                    {
                        foundGOs.Add(go.gameObject);
                    }
                }
            }
            else if (gameObject != null)
            {
                // Iterating a Transform visits direct children only; grandchildren are never
                // matched.
                foreach(Transform child in gameObject.transform)
                {
                    if (string.IsNullOrEmpty(containChildrenName))
                    {
                        foundGOs.Add(child.gameObject);
                    }
                    else
                    {
                        if (child.name.Contains(containChildrenName))
                        {
                            foundGOs.Add(child.gameObject);
                        }
                    }
                }
            }
        }
        else
        {
            if (gameObject != null)
            {
                foundGOs.Add(gameObject);
            }
        }
        
        // With no component part the GameObjects themselves are the selection, and ObjToggle will
        // call SetActive on them.
        if (pathTree.Length == 1)
        {
            useComponents = false;
            DevConsole.Console.Log(foundGOs.Count + " GameObjects selected.");
            return;
        }

        useComponents = true;
        string componentName = pathTree[1];
        bool selectWithChildren = false;
        // A '*' such as in 'Enemy:Light*' is stripped and switches to a search of each object's
        // whole hierarchy, inactive objects included.
        if (componentName.Contains("*"))
        {
            componentName = componentName.Replace("*", string.Empty);
            selectWithChildren = true;
        }

        // Lookup is by short class name; an unknown name leaves the component list empty while
        // useComponents stays true, so a following ObjToggle acts on nothing.
        Type componentType = GetType(componentName);
        if (componentType != null)
        {
            if (string.IsNullOrEmpty(path_1) && !useContainChildrenName)
            {
                Scene scene = SceneManager.GetActiveScene();
                GameObject[] gameObjects = scene.GetRootGameObjects();

                foreach (GameObject go in gameObjects)
                {
                    foundGOs.Add(go.gameObject);
                }
            }

            foreach (var go in foundGOs)
            {
                if (selectWithChildren)
                {
                    foreach (var c in go.GetComponentsInChildren(componentType, true))
                    {
                        foundComponents.Add(c);
                    }
                }
                else
                {
                    // Only the first component of that type on each object is taken.
                    Component c = go.GetComponent(componentType);
                    if (c != null)
                    {
                        foundComponents.Add(c);
                    }
                }
            }
        }

        DevConsole.Console.Log(foundComponents.Count + " components selected.");
    }

    /// <summary>
    /// enable
    /// </summary>
    public static void ObjToggle(bool isEnable)
    {
        string logState = isEnable ? "enabled" : "disabled";
        int success = 0;
        // useComponents comes from the last ObjFind: after a component query only components are
        // toggled, otherwise every found GameObject is activated or deactivated.
        if (useComponents)
        {
            // is Component, just set enable/active value
            foreach (var c in foundComponents)
            {
                // Tests run in order and stop at the first match; Renderer and Collider carry
                // their own enabled flag outside Behaviour, and a component matching none of the
                // four, such as a Transform, is skipped and not counted.
                if (c is Behaviour)
                {
                    ((Behaviour)c).enabled = isEnable;
                    success++;
                    continue;
                }
                
                if (c is Renderer)
                {
                    ((Renderer)c).enabled = isEnable;
                    success++;
                    continue;
                }
                
                if (c is Collider)
                {
                    ((Collider)c).enabled = isEnable;
                    success++;
                    continue;
                }

                // A particle system is played or stopped rather than disabled.
                if (c is ParticleSystem)
                {
                    if (isEnable) ((ParticleSystem)c).Play();
                    else ((ParticleSystem)c).Stop();
                    success++;
                }
            }
            DevConsole.Console.Log(success + " behaviours " + logState + ".");
        }
        else
        {
            // is GameObject
            foreach (GameObject go in foundGOs)
            {
                go.SetActive(isEnable);
                success++;
            }
            DevConsole.Console.Log(success + " GameObjects " + logState + ".");
        }
    }

    /// <summary>
    /// Static, so the selection persists between console commands.
    /// </summary>
    static List<GameObject> foundGOs = new List<GameObject>();
    static List<Component> foundComponents = new List<Component>();

    /// <summary>
    /// Maps a short type name to a Component subclass; when two types share a short name, the first
    /// one met in the scan is kept.
    /// </summary>
    static Dictionary<string, Type> allTypes = new Dictionary<string, Type>();

    /// <summary>
    /// Returns null for names not in the table, because TryGetValue leaves the out value at its
    /// default.
    /// </summary>
    static Type GetType(string typeName)
    {
        Type type;
        QueryObject.allTypes.TryGetValue(typeName, out type);
        return type;
    }

    static void init()
    {
        // The table counts as built once it holds any entry.
        if (allTypes.Count > 0)
            return;

        GetAllTypes();
    }

    static void GetAllTypes()
    {
        // IsSubclassOf excludes Component itself, so a query for 'Component' finds no type.
        Type targetType = typeof(UnityEngine.Component);

        StringBuilder stb = new StringBuilder();
        var assembly_Array = AppDomain.CurrentDomain.GetAssemblies();
        foreach (var assembly in assembly_Array)
        {
            stb.Append("Assembly Name:" + assembly.GetName() + " " + assembly.FullName);
            stb.AppendLine();

            // GetTypes can throw if any type in an assembly fails to load; the types that did load
            // are still scanned.
            foreach (var t in SafeGetTypes(assembly))
            {
                // t can be null when it comes from a ReflectionTypeLoadException's Types array,
                // where types that failed to load are null.
                if (t != null && t.IsSubclassOf(targetType))
                {
                    if (!allTypes.ContainsKey(t.Name))
                    {
                        allTypes.Add(t.Name, t);

                        stb.Append(t.Name);
                        stb.Append("::");
                        stb.Append(t.ToString());
                        stb.AppendLine();
                    }
                }
            }
        }

        // Every assembly and each registered type go out together in one log message.
        Debug.Log(stb.ToString());
    }

    static Type[] SafeGetTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            return e.Types;
        }
    }
}
