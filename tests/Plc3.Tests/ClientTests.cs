/*
 * Runs the Handler client against a Controller started for each test. xUnit builds a new
 * ClientTests for every test, so each test gets its own listening controller and a handler already
 * connected to its port, and Dispose tears both down. The tests cover connecting and closing, the
 * device name, version and state, and the variable table with its struct members and array
 * dimensions. They also check the split between Read/Write, which reach the controller, and
 * Get/Set, which stay in the local image. Synch with a MemoryList copies whole blocks in either
 * direction, and Reload rereads the table after its file changes.
 */
using System;
using System.IO;
using Plc3.Ga.Client;
using Xunit;

namespace Plc3.Tests
{
    /// <summary>Plc3.Ga.Client against the controller stand-in.</summary>
    public class ClientTests : IDisposable
    {
        readonly Controller _controller = new Controller();
        readonly Handler _client;

        public ClientTests()
        {
            _client = new Handler("127.0.0.1", _controller.Port);
        }

        public void Dispose()
        {
            // The client goes first, so its connection closes while the controller still listens.
            // The first test has already disposed _client, so there it is disposed a second time.
            _client.Dispose();
            _controller.Dispose();
        }

        [Fact]
        public void Open_and_close_a_connection_and_fail_where_nothing_listens()
        {
            Assert.True(_client.IsOpen);
            _client.Close();
            Assert.False(_client.IsOpen);
            _client.Dispose();

            Handler handler = new Handler();
            Assert.False(handler.IsOpen);
            // Assert.Throws needs the exact type Exception, so a failed Open must throw that base
            // type and not a subclass; IsOpen stays false afterwards.
            Assert.Throws<Exception>(() => handler.Open("127.0.0.1", 1));
            Assert.False(handler.IsOpen);

            // Opening again releases the earlier connection, and Close releases one that dropped.
            using (Controller other = new Controller())
            {
                // Counts the process's open file descriptors through /proc/self/fd, so this check
                // runs only on Linux. The count matches after Open, Open and Close only if the
                // second Open released the first socket and Close released the second.
                int files = Directory.GetFileSystemEntries("/proc/self/fd").Length;
                handler.Open("127.0.0.1", other.Port);
                handler.Open("127.0.0.1", other.Port);
                handler.Close();
                Assert.Equal(files, Directory.GetFileSystemEntries("/proc/self/fd").Length);
                // This connection is left open; leaving the using block disposes the controller,
                // so the handler's peer is gone for the state query and Close below.
                handler.Open("127.0.0.1", other.Port);
            }
            // With the peer gone, DeviceState gives StatusInvalid rather than throwing, and Close
            // then leaves an empty variable table.
            Assert.Equal(DeviceState.StatusInvalid, handler.DeviceState);
            handler.Close();
            Assert.Equal(0, handler.VariableCount);
        }

        [Fact]
        public void Device_name_version_and_state_come_from_the_controller()
        {
            Assert.Equal("PLC3 controller stand-in", _client.DeviceName);
            Assert.Equal("1.0.0", _client.DeviceVersion);
            Assert.Equal(DeviceState.StatusRun, _client.DeviceState);
        }

        [Fact]
        public void Variables_of_the_table_with_every_member()
        {
            // The table holds indices 0 to 14; Reload in the last test adds index 15.
            Assert.Equal(15, _client.VariableCount);
            Variable axis = _client.GetVariable(1);
            Assert.Equal("PLC_PRG.axis", axis.Name);
            Assert.Equal(DataType.ADST_STRUCT, axis.DataType);
            Assert.Equal(24u, axis.Size);
            Assert.Equal(4u, axis.Offset);
            Assert.Equal(1u, axis.MemoryBase);
            Assert.Equal(1, axis.Index);
            Assert.Same(_client, axis.Client);
            Assert.Null(axis.Parent);
            Assert.Equal(3, axis.ChildCount);
            Variable vel = axis.ChildAt(1);
            Assert.Equal("vel", vel.Name);
            Assert.Equal(16u, vel.Offset);
            // Struct members carry the MemoryBase of their parent, and Parent returns the very
            // same Variable object, as Assert.Same checks.
            Assert.Equal(1u, vel.MemoryBase);
            Assert.Same(axis, vel.Parent);

            Variable timer = _client.GetVariable(2);
            Assert.Equal("TON", timer.Attribute);
            Assert.Equal(VariableAccess.Input, timer.ChildAt(0).Access);
            Variable grid = _client.GetVariable(6);
            Assert.Equal(2, grid.Dimensions);
            Assert.Equal(1, grid.DimensionAt(1).From);
            Assert.Equal(4, grid.DimensionAt(1).To);
            Variable maxSpeed = _client.GetVariable(10);
            Assert.True(maxSpeed.IsConstant);
            Assert.True(maxSpeed.IsGlobalConstant);
            Assert.False(grid.IsGlobalConstant);
            Assert.Equal(0x7FFFFFFFu, grid.MemoryBase);
        }

        [Fact]
        public void Read_and_write_go_to_the_controller_and_get_and_set_stay_in_the_image()
        {
            // Write returns 0 and reaches the controller: Read returns the 7 from there, while Get
            // still sees zeros in the local image.
            Assert.Equal(0, _client.Write(new byte[] { 7, 0, 0, 0 }, 1, 0, 4));
            Assert.Equal(new byte[] { 7, 0, 0, 0 }, _client.Read(1, 0, 4));
            Assert.Equal(new byte[] { 0, 0, 0, 0 }, _client.Get(1, 0, 4));

            // Set works the other way: the image at base 0xBFFFFFFE, offset 8 holds 9, 9, but the
            // controller still reads zeros there.
            Assert.Equal(0, _client.Set(new byte[] { 9, 9 }, 0xBFFFFFFE, 8, 2));
            Assert.Equal(new byte[] { 9, 9 }, _client.Get(0xBFFFFFFE, 8, 2));
            Assert.Equal(new byte[] { 0, 0 }, _client.Read(0xBFFFFFFE, 8, 2));
        }

        [Fact]
        public void Synch_copies_the_listed_blocks_between_image_and_controller()
        {
            // A MemoryInfo built from a variable takes that variable's block, and the copy
            // constructor gives the same base 1 and size 4.
            MemoryInfo counter = new MemoryInfo(_client.GetVariable(0));
            MemoryInfo total = new MemoryInfo(0xBFFFFFFE, 0, 8);
            MemoryInfo copy = new MemoryInfo(counter);
            Assert.Equal(1u, copy.MemBase);
            Assert.Equal(4u, copy.Size);
            using (MemoryList list = new MemoryList())
            {
                list.Add(counter);
                list.Add(total);
                list.Add(copy);
                Assert.Equal(3, list.Count);
                Assert.Equal(1, list.IndexOf(total));
                // Remove(int) drops by position, here copy; Remove with a MemoryInfo below drops
                // by object.
                list.Remove(2);
                Assert.Equal(-1, list.IndexOf(copy));

                _client.Set(new byte[] { 5, 0, 0, 0 }, 1, 0, 4);
                // With false, Synch copies image to controller: the 5 put in with Set is then read
                // back from the controller.
                Assert.Equal(0, _client.Synch(list, false));
                Assert.Equal(new byte[] { 5, 0, 0, 0 }, _client.Read(1, 0, 4));

                _client.Write(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 0xBFFFFFFE, 0, 8);
                list.Remove(counter);
                Assert.Equal(1, list.Count);
                // With true, Synch copies the other way: only total is left in the list, so the 8
                // bytes written to the controller at 0xBFFFFFFE land in the image.
                Assert.Equal(0, _client.Synch(list, true));
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, _client.Get(0xBFFFFFFE, 0, 8));

                list.Clear();
                Assert.Equal(0, list.Count);
            }
            // The blocks are freed one by one after the list is disposed, copy included, although
            // it was removed from the list.
            counter.Free();
            total.Free();
            copy.Free();
        }

        [Fact]
        public void Start_and_stop_change_the_device_state()
        {
            _client.Stop();
            Assert.Equal(DeviceState.StatusStop, _client.DeviceState);
            _client.Start();
            Assert.Equal(DeviceState.StatusRun, _client.DeviceState);
        }

        [Fact]
        public void Reload_reads_the_variable_table_again()
        {
            // Appends one entry to the file the controller serves its table from; after Reload the
            // count is 16 and the new entry comes last at index 15.
            File.AppendAllText(_controller.TableFile, "0 GVL.extra DINT 4 76 base=0x7FFFFFFF\n");
            _client.Reload();
            Assert.Equal(16, _client.VariableCount);
            Assert.Equal("GVL.extra", _client.GetVariable(15).Name);
        }
    }
}
