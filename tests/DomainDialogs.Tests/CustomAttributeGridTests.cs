/*
 * Tests the grid view models over a package's custom attributes. Each test builds a grid over one
 * of the package's attribute collections, passing callbacks that add to or remove from that
 * collection, and then checks the rows, the change events, the selection and the commands the grid
 * exposes. StringGrid also subscribes the grid to the collection's own CollectionChanged events,
 * so changes made on the package reach the grid. The test in which the grid is not subscribed
 * checks that the grid raises its own Remove notice.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.InMemoryModel;
using Xunit;

namespace DomainDialogs.Tests
{
    /// <summary>
    /// The grids of a package's custom attributes, joined to the package's collections as
    /// NamedEntityPropertyViewModel joins them.
    /// </summary>
    public class CustomAttributeGridTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with its own empty
        /// package.
        /// </summary>
        private readonly ARPackage package = new ARPackage((BaseElement)new Project().RootAUTOSAR.Value, "Pkg");

        private CustomAttributeCollectionViewModel<CustomStringAttribute, StringAttributeWrapper> StringGrid()
        {
            var grid = new CustomAttributeCollectionViewModel<CustomStringAttribute, StringAttributeWrapper>(
                package.CustomStringAttributes,
                item => { package.CustomStringAttributes.TryAdd(item); },
                item => (bool)package.CustomStringAttributes.TryRemove(item));
            ((INotifyCollectionChanged)package.CustomStringAttributes).CollectionChanged += grid.OnCollectionChanged;
            return grid;
        }

        [Fact]
        public void AddedAndRemovedStringAttributesReachTheElementAndTheGrid()
        {
            var grid = StringGrid();
            int resets = 0;
            // Only Reset notices are counted. The test expects exactly one across both adds.
            grid.CollectionChanged += (sender, e) => resets += e.Action == NotifyCollectionChangedAction.Reset ? 1 : 0;

            grid.Add(new CustomStringAttribute("Owner", "Team A"));
            // The test expects this attribute with an empty name to give neither a row nor an
            // attribute on the package.
            grid.Add(new CustomStringAttribute(string.Empty, "Team B"));

            var row = Assert.Single(grid);
            Assert.Equal(new[] { "Owner", "Team A" }, new[] { row.StringAttributeName, row.StringAttributeValue });
            Assert.Single(package.CustomStringAttributes);
            Assert.Equal(1, resets);

            grid.Remove(row);
            Assert.Empty(package.CustomStringAttributes);
            Assert.Equal(0, grid.Count);
        }

        [Fact]
        public void ARemovedRowIsReportedWhenTheElementSendsNoNotice()
        {
            package.CustomStringAttributes.TryAdd(new CustomStringAttribute("A", "1"));
            package.CustomStringAttributes.TryAdd(new CustomStringAttribute("B", "2"));
            // This grid is not subscribed to the collection's CollectionChanged, so any notice the
            // test sees can only come from the grid itself.
            var grid = new CustomAttributeCollectionViewModel<CustomStringAttribute, StringAttributeWrapper>(
                package.CustomStringAttributes,
                item => { package.CustomStringAttributes.TryAdd(item); },
                item => (bool)package.CustomStringAttributes.TryRemove(item));
            var changes = new List<NotifyCollectionChangedEventArgs>();
            grid.CollectionChanged += (sender, e) => changes.Add(e);

            // The last row is at index 1, which is why the Remove notice must give
            // OldStartingIndex 1 and the removed row as its only old item.
            var row = grid.Last();
            grid.Remove(row);

            var change = Assert.Single(changes);
            Assert.Equal(NotifyCollectionChangedAction.Remove, change.Action);
            Assert.Equal(new object[] { row }, change.OldItems);
            Assert.Equal(1, change.OldStartingIndex);
        }

        [Fact]
        public void TheFirstRowIsSelectedAndTheCommandsNeedADialog()
        {
            package.CustomStringAttributes.TryAdd(new CustomStringAttribute("A", "1"));
            package.CustomStringAttributes.TryAdd(new CustomStringAttribute("B", "2"));
            var grid = StringGrid();

            // The first row starts out selected. New can run without an argument, but Delete and
            // Properties cannot.
            Assert.Same(grid.First(), grid.SelectedElement);
            Assert.True(grid.NewElementCommand.CanExecute(null));
            Assert.False(grid.DeleteElementCommand.CanExecute(null));
            Assert.False(grid.PropertiesElementCommand.CanExecute(null));

            package.CustomStringAttributes.TryRemove(package.CustomStringAttributes.First());
            // The attribute was removed on the package, not through the grid. After Refresh, only
            // "B" is expected to remain.
            grid.Refresh();
            Assert.Equal("B", grid.Single().StringAttributeName);
        }

        [Fact]
        public void NewCreatesTheTypeNamedByTheCommandElseTheSelectedOne()
        {
            // The command's type name becomes the new attribute's name. This lets the row order
            // show which type each call created.
            MultiGridCollectionViewModel<CustomStringAttribute, StringAttributeWrapper>.AddNewElement create = type =>
            {
                var attribute = new CustomStringAttribute(type, "?");
                package.CustomStringAttributes.TryAdd(attribute);
                return attribute;
            };
            var grid = new MultiGridCollectionViewModel<CustomStringAttribute, StringAttributeWrapper>(
                package.CustomStringAttributes,
                new Dictionary<string, MultiGridCollectionViewModel<CustomStringAttribute, StringAttributeWrapper>.AddNewElement> { { "Owner", create }, { "Reviewer", create } },
                item => (bool)package.CustomStringAttributes.TryRemove(item));

            grid.NewElementCommand.Execute("Reviewer");
            // With a null argument, the grid is expected to create "Owner", the first entry of
            // NewTypesList.
            grid.NewElementCommand.Execute(null);

            Assert.Equal(new[] { "Owner", "Reviewer" }, grid.NewTypesList);
            Assert.Equal(new[] { "Reviewer", "Owner" }, grid.Select(row => row.StringAttributeName));
        }

        [Fact]
        public void FileAttributesShowTheirLocation()
        {
            package.CustomFileAttributes.TryAdd(new CustomFileAttribute("Spec", new Uri("file:///specs/a.pdf")));
            package.CustomFileAttributes.TryAdd(new CustomFileAttribute("Notes", new Uri("notes.txt", UriKind.Relative)));
            var grid = new CustomAttributeCollectionViewModel<CustomFileAttribute, FileAttributeWrapper>(
                package.CustomFileAttributes,
                item => { package.CustomFileAttributes.TryAdd(item); },
                item => (bool)package.CustomFileAttributes.TryRemove(item));

            // The absolute file URI and the relative one are both expected to appear exactly as
            // they were given.
            Assert.Equal(new[] { "file:///specs/a.pdf", "notes.txt" }, grid.Select(row => row.FileAttributeValue));
        }
    }
}
