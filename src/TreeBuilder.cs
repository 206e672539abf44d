/*
 * Builds a tree of configuration nodes by appending children in the order calls are made. Each
 * value method wraps one bool, string or int in a new BoolNode, StringNode or IntNode and adds it
 * to Children. Each container method creates an empty BlockNode2 or nested TreeBuilder, adds it,
 * and returns it so the caller can fill it afterwards. Many methods differ only in name and build
 * identical nodes, so the tree records only the kind and position of each node, not which method
 * was called. Nothing here removes, deduplicates or validates entries, so Children grows by one
 * entry per call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A TreeBuilder is itself a ConfigNode, so it can sit inside another builder's Children;
/// AddSubTree and its equivalents use this to nest one level deeper.
/// </summary>
public class TreeBuilder : ConfigNode {
        /// <summary>
        /// Appends one BoolNode. Calling it twice with the same value adds two separate entries,
        /// because no duplicate check is made.
        /// </summary>
        public void AddFlag(bool value) {
                Children.Add (new BoolNode(value));
        }

        /// <summary>
        /// Passes the string on unchanged. What happens with null or empty text depends on
        /// StringNode, since no check is made here.
        /// </summary>
        public void AddText(string value) {
                Children.Add (new StringNode(value));
        }

        /// <summary>
        /// Any int, including zero and negatives, goes straight into a new IntNode. AddCount,
        /// AddIndex and the other int methods do exactly the same.
        /// </summary>
        public void AddNumber(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddCount(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddToggle(bool value) {
                Children.Add (new BoolNode(value));
        }

        public void AddSwitch(bool value) {
                Children.Add (new BoolNode(value));
        }

        public void AddCheck(bool value) {
                Children.Add (new BoolNode(value));
        }

        public void AddLabel(string value) {
                Children.Add (new StringNode(value));
        }

        /// <summary>
        /// The block is added before it is returned, so it keeps its place in Children even if the
        /// caller never fills it. For example, calling BeginBlock and then AddText("a") on this
        /// builder puts the block at index 0 and the text node at index 1. Anything added to the
        /// returned block ends up inside the block instead.
        /// </summary>
        public BlockNode2 BeginBlock() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        /// <summary>
        /// The child builder starts empty and keeps its own Children. Adding to it changes only
        /// that list, and this builder reaches it through the entry appended here.
        /// </summary>
        public TreeBuilder AddSubTree() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public BlockNode2 AddBlock() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        public BlockNode2 AddSection() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        public void AddTitle(string value) {
                Children.Add (new StringNode(value));
        }

        public void AddOption(bool value) {
                Children.Add (new BoolNode(value));
        }

        public void AddIndex(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddCaption(string value) {
                Children.Add (new StringNode(value));
        }

        public TreeBuilder AddBranch() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public TreeBuilder AddNest() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public TreeBuilder AddFork() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddOrdinal(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddMarker(bool value) {
                Children.Add (new BoolNode(value));
        }

        /// <summary>
        /// The list is created at declaration, so it exists before the empty constructor body runs,
        /// and every Add method depends on it being a list. It is public, so callers can read or
        /// change the children directly. Entries stay in call order.
        /// </summary>
        public List<ConfigNode> Children = new List<ConfigNode>();
        
        /// <summary>
        /// There is nothing to set up beyond the field initializer, so a new builder starts with an
        /// empty Children list.
        /// </summary>
        public TreeBuilder () {

        }

        public void AddQuantity(int value) {
                Children.Add (new IntNode(value));
        }

        public TreeBuilder AddTwig() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public TreeBuilder AddTrunk() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddBit(bool value) {
                Children.Add (new BoolNode(value));
        }

        /// <summary>
        /// Like the other BlockNode2 methods, this returns the same block object stored in
        /// Children, so later changes to it are visible through this builder.
        /// </summary>
        public BlockNode2 AddGroup() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        public TreeBuilder AddLimb() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddNote(string value) {
                Children.Add (new StringNode(value));
        }

        public void AddSubject(string value) {
                Children.Add (new StringNode(value));
        }

        /// <summary>
        /// Despite the name, this appends a nested builder under this one. It does not create or
        /// return a root above it.
        /// </summary>
        public TreeBuilder AddRoot() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddDigit(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddKeyword(string value) {
                Children.Add (new StringNode(value));
        }

        public void AddEnabled(bool value) {
                Children.Add (new BoolNode(value));
        }

        public void AddTally(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddRank(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddGate(bool value) {
                Children.Add (new BoolNode(value));
        }

        public BlockNode2 AddHolder() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        /// <summary>
        /// Works the same as AddSubTree: a fresh, empty TreeBuilder is appended at the current end
        /// of Children and returned.
        /// </summary>
        public TreeBuilder AddStem() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddSerial(int value) {
                Children.Add (new IntNode(value));
        }

        public BlockNode2 AddBundle() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        public void AddSlot(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddTag(string value) {
                Children.Add (new StringNode(value));
        }

        public BlockNode2 AddPacket() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        public void AddStep(int value) {
                Children.Add (new IntNode(value));
        }

        public TreeBuilder AddJoint() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddVote(bool value) {
                Children.Add (new BoolNode(value));
        }

        public void AddPhrase(string value) {
                Children.Add (new StringNode(value));
        }

        public TreeBuilder AddArm() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddWord(string value) {
                Children.Add (new StringNode(value));
        }

        public TreeBuilder AddEdge() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public TreeBuilder AddCrown() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddSignal(bool value) {
                Children.Add (new BoolNode(value));
        }

        public void AddRemark(string value) {
                Children.Add (new StringNode(value));
        }

        public void AddDescription(string value) {
                Children.Add (new StringNode(value));
        }

        /// <summary>
        /// Stores the int as given, with no range or sign check.
        /// </summary>
        public void AddAmount(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddHeading(string value) {
                Children.Add (new StringNode(value));
        }

        public TreeBuilder AddSpan() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public BlockNode2 AddCluster() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        public TreeBuilder AddBough() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public void AddQuota(int value) {
                Children.Add (new IntNode(value));
        }

        public void AddAlias(string value) {
                Children.Add (new StringNode(value));
        }

        public TreeBuilder AddFrame() {
                TreeBuilder subTree =  new TreeBuilder();
                Children.Add (subTree);
                return subTree;
        }

        public BlockNode2 AddPanel() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }

        public void AddChoice(bool value) {
                Children.Add (new BoolNode(value));
        }

        public void AddVariant(bool value) {
                Children.Add (new BoolNode(value));
        }

        /// <summary>
        /// This is the last of the block methods. All of them, including BeginBlock, AddBlock,
        /// AddSection and AddGroup, construct a BlockNode2 with no arguments and differ only in
        /// name.
        /// </summary>
        public BlockNode2 AddPod() {
                BlockNode2 block =  new BlockNode2();
                Children.Add (block);
                return block;
        }
}
