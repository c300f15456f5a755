// Stand-in for Futile, the game's 2D sprite library: atlases read from TexturePacker JSON, and a
// node tree that keeps what a renderer would draw (nothing is drawn).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Futile
{
    public static FAtlasManager atlasManager = new FAtlasManager();
}

public class FAtlasElement
{
    public string name;
}

public class FAtlasManager
{
    // The game's own elements, there before any mod loads an atlas.
    private readonly Dictionary<string, FAtlasElement> elements = new Dictionary<string, FAtlasElement>();

    public FAtlasManager()
    {
        foreach (string name in new[] { "Circle20", "BodyA", "HipsA" }) elements[name] = new FAtlasElement { name = name };
    }

    /// <summary>Reads atlasPath.txt and checks atlasPath.png, both from the mod's files in the output folder.</summary>
    public void LoadAtlas(string atlasPath)
    {
        string path = Path.Combine(AppContext.BaseDirectory, atlasPath);
        if (!File.Exists(path + ".png")) throw new FileNotFoundException("Couldn't load the atlas image", path + ".png");
        var frames = (JObject)JObject.Parse(File.ReadAllText(path + ".txt"))["frames"];
        // Only each frame's name is kept; Futile's elements also carry the frame's rectangle,
        // sizes and UVs, which this stub's FAtlasElement lacks.
        foreach (JProperty frame in frames.Properties()) elements[frame.Name] = new FAtlasElement { name = frame.Name };
    }

    public bool DoesContainElementWithName(string elementName) => elements.ContainsKey(elementName);

    /// <summary>
    /// An unknown name throws ArgumentException in this stub, unlike Futile, which throws its own
    /// FutileException.
    /// </summary>
    public FAtlasElement GetElementWithName(string elementName) =>
        elements.TryGetValue(elementName, out FAtlasElement element) ? element : throw new ArgumentException("Couldn't find element named '" + elementName + "'");
}

public class FNode
{
    public float x, y, rotation, scaleX = 1f, scaleY = 1f, alpha = 1f;
    public bool isVisible = true;
    public FContainer container;

    public float scale { get => scaleX; set => scaleX = scaleY = value; }
    public void SetPosition(Vector2 position) { x = position.x; y = position.y; }
    public Vector2 GetPosition() => new Vector2(x, y);
    public void RemoveFromContainer() => container?.RemoveChild(this);

    public void MoveBehindOtherNode(FNode otherNode)
    {
        if (otherNode.container == null || otherNode.container != container) return;
        container.children.Remove(this);
        container.children.Insert(container.children.IndexOf(otherNode), this);
    }
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new List<FNode>();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }

    public void RemoveChild(FNode node)
    {
        if (node.container != this) return;
        children.Remove(node);
        node.container = null;
    }
}

public class FSprite : FNode
{
    public FAtlasElement element;
    public Color color = Color.white;

    public FSprite(string elementName)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }
}
