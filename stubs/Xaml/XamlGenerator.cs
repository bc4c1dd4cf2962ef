// Stand-in for MAUI's XAML compiler. For each .xaml with an x:Class it writes the partial class: a field for each
// x:Name and InitializeComponent(), which builds the elements, sets the plain attributes that the stand-in types
// have (text, true/false, enum values) and wires the event handlers. Markup extensions, attached properties,
// property elements and styles are skipped here: the phone build checks them.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Stubs.Xaml
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        private const string X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider.Where(file => file.Path.EndsWith(".xaml")).Combine(context.CompilationProvider);
            context.RegisterSourceOutput(files, (output, pair) =>
            {
                var source = Generate(pair.Left.GetText()!.ToString(), pair.Right);
                if (source != null)
                {
                    output.AddSource(Path.GetFileName(pair.Left.Path) + ".g.cs", source);
                }
            });
        }

        private static string? Generate(string xaml, Compilation compilation)
        {
            var root = XDocument.Parse(xaml).Root!;
            var name = (string?)root.Attribute(XName.Get("Class", X));
            var type = name == null ? null : compilation.GetTypeByMetadataName(name);
            if (type == null)
            {
                return null;
            }
            var fields = new StringBuilder();
            var body = new StringBuilder();
            var count = 0;
            Build(root, "this", type, compilation, fields, body, ref count);
            return $"#nullable disable\nnamespace {type.ContainingNamespace.ToDisplayString()}\n{{\n    partial class {type.Name}\n    {{\n{fields}" +
                   $"        private void InitializeComponent()\n        {{\n{body}        }}\n    }}\n}}\n";
        }

        private static void Build(XElement element, string variable, INamedTypeSymbol type, Compilation compilation, StringBuilder fields, StringBuilder body, ref int count)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name == XName.Get("Name", X))
                {
                    fields.Append($"        private {type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)} {attribute.Value};\n");
                    body.Append($"            {attribute.Value} = {variable};\n");
                    continue;
                }
                // Attributes in any XML namespace set nothing here, apart from x:Name.
                var member = attribute.Name.Namespace == XNamespace.None ? Find(type, attribute.Name.LocalName) : null;
                if (member is IEventSymbol)
                {
                    body.Append($"            {variable}.{member.Name} += {attribute.Value};\n");
                }
                else if (member is IPropertySymbol property && property.SetMethod != null && !attribute.Value.StartsWith("{"))
                {
                    var value = property.Type.SpecialType == SpecialType.System_String ? SymbolDisplay.FormatLiteral(attribute.Value, true)
                        : property.Type.SpecialType == SpecialType.System_Boolean ? attribute.Value.ToLowerInvariant()
                        : property.Type.TypeKind == TypeKind.Enum ? property.Type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat) + "." + attribute.Value
                        : null;
                    if (value != null)
                    {
                        body.Append($"            {variable}.{member.Name} = {value};\n");
                    }
                }
            }
            foreach (var child in element.Elements().Where(e => !e.Name.LocalName.Contains(".")))
            {
                // Each child element is looked up as a type in Microsoft.Maui.Controls by its
                // local name, whatever its XML namespace, and unknown ones are skipped with
                // everything under them. The MAUI compiler resolves types through the xmlns
                // mappings.
                var childType = compilation.GetTypeByMetadataName("Microsoft.Maui.Controls." + child.Name.LocalName);
                if (childType == null)
                {
                    continue;
                }
                var childVariable = "element" + count++;
                body.Append($"            var {childVariable} = new {childType.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat)}();\n");
                Build(child, childVariable, childType, compilation, fields, body, ref count);
                // Uses Content when the parent type has a member of that name and Children
                // otherwise, where MAUI goes by the type's ContentProperty attribute.
                body.Append(Find(type, "Content") != null ? $"            {variable}.Content = {childVariable};\n" : $"            {variable}.Children.Add({childVariable});\n");
            }
        }

        private static ISymbol? Find(INamedTypeSymbol? type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var member = type.GetMembers(name).FirstOrDefault();
                if (member != null)
                {
                    return member;
                }
            }
            return null;
        }
    }
}
