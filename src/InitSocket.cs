/*
 * Keeps one TCP connection to the game server alive across scene loads and turns its byte stream
 * into typed messages. Bodies in both directions are JSON framed by a 4-byte length header.
 * DataReceived runs on the socket's thread: it cuts bodies out, keeps any incomplete tail in rest,
 * and queues each body with its t value. Update, on the main thread, takes one message per frame
 * and calls the matching InitDelegate handler without a null check, so handlers must be bound
 * first. Error or Closed detaches the session's handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System;
using SuperSocket.ClientEngine;
using ConsoleApp;
using LitJson;
using UnityEngine.UI;

public class InitSocket : MonoBehaviour
{
    /// <summary>
    /// A second InitSocket, such as one from a reloaded scene, sees this set and destroys itself in
    /// Start.
    /// </summary>
    public static bool _instance;
    /// <summary>
    /// The game server's address and port.
    /// </summary>
    public string serverIp = "203.0.113.10";
    public int serverPort = 52020;
    public GameObject tip;
    /// <summary>
    /// When true, the next Update loads the Menu scene and clears it.
    /// </summary>
    public bool turnScene = false;
    /// <summary>
    /// Found by name; a login message reaches LoginDel only while an object named Image exists.
    /// </summary>
    private GameObject bg;
    /// <summary>
    /// Filled from the socket callback and emptied in Update, so handlers run on Unity's main
    /// thread; a ConcurrentQueue, as the two threads use it at once.
    /// </summary>
    private readonly ConcurrentQueue<KeyValuePair<string, string>> msg = new ConcurrentQueue<KeyValuePair<string, string>>();
    /// <summary>
    /// 上次读取中未收完的包，接在下次读取的前面
    /// </summary>
    private byte[] rest = new byte[0];
    private AsyncTcpSession clientSocket;
    // Use this for initialization
    void Start()
    {
        if (_instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        _instance = true;
        //设置帧率
        Application.targetFrameRate = 30;
        StartClient();
        bg = GameObject.Find("Image");
    }
    /// <summary>
    /// 开始socket连接
    /// </summary>
    void StartClient()
    {
        // Any earlier session is closed first, and rest is emptied so stale partial bytes are not
        // prefixed to the new stream.
        if (clientSocket != null)
        {
            clientSocket.Close();
            clientSocket = null;
        }
        //重建socket客户端，并且服务器通信
        rest = new byte[0];
        clientSocket = new AsyncTcpSession();
        clientSocket.Connect(new IPEndPoint(IPAddress.Parse(serverIp), serverPort));
        //监听客户端是否关闭
        clientSocket.Closed += ClientSocketOnClosed;
        //建立连接
        clientSocket.Connected += ClientSocketOnConnected;
        //接收数据
        clientSocket.DataReceived += ClientSocketOnDataReceived;
        //Socket错误
        clientSocket.Error += ClientSocketOnError;
    }

    /// <summary>
    /// 移除所有绑定事件
    /// </summary>
    void RemoveEventHandler()
    {
        // Detaches from whatever session clientSocket holds now; after an error or close, no more
        // data is handled until ReConnect.
        clientSocket.Closed -= ClientSocketOnClosed;
        clientSocket.Connected -= ClientSocketOnConnected;
        clientSocket.DataReceived -= ClientSocketOnDataReceived;
        clientSocket.Error -= ClientSocketOnError;
    }

    /// <summary>
    /// 通信遇到错误
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="errorEventArgs"></param>
    private void ClientSocketOnError(object sender, SuperSocket.ClientEngine.ErrorEventArgs errorEventArgs)
    {
        Debug.Log("发生了socket错误");
        RemoveEventHandler();
    }

    /// <summary>
    /// 收到消息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="dataEventArgs"></param>
    private void ClientSocketOnDataReceived(object sender, DataEventArgs dataEventArgs)
    {
        DataReceived(dataEventArgs.Data, dataEventArgs.Offset, dataEventArgs.Length);
    }

    /// <summary>
    /// 客户端连接成功
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="eventArgs"></param>
    private void ClientSocketOnConnected(object sender, EventArgs eventArgs)
    {
        Debug.Log("socket连接成功");
    }

    /// <summary>
    /// 固定连接成功断开
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="eventArgs"></param>
    private void ClientSocketOnClosed(object sender, EventArgs eventArgs)
    {
        Debug.Log("socket连接成功断开");
        RemoveEventHandler();
    }

    //与服务器端端交互  
    /// <summary>
    /// 接收数据
    /// 粘包通过缓冲区来解决
    /// 收到的消息会以如下格式显示：
    /// 包头（代表整个包的长度，单位4字节（int 类型），这就体现出最大包只是2的32次方） + 包体（包头之后的数据）
    /// </summary>
    /// <param name="msgBytes">收到的字节流</param>
    /// <param name="byteOffset">偏移长度</param>
    /// <param name="byteCount">收到字节长度</param>
    void DataReceived(byte[] msgBytes, int byteOffset, int byteCount) {
        //读取前4个字节，读取出发来的消息总共有多长

        //有效数据一定要截取
        byte[] b=SubByte(msgBytes, byteOffset, byteCount);
        // Bytes left from the last read go first, so a body split across reads is joined again.
        b = rest.Concat(b).ToArray();
        ByteBuffer buffer = new ByteBuffer(b);
        int count = b.Length;
        //直到将该消息中所包含的消息全部读完
        if (count <= 4) {
            Debug.Log("哪里来的消息,fuck1");
            rest = b;
            return;
        }
        // 不管收到的消息是沾包还是多包，这段字节流中总能读取出个完整的包头和包体，直到每条消息读取完毕
        while (count > 4) {
            //1. 读取消息的总长度
            int requestLength = buffer.ReadInt();
            count -= 4; // 除去开头的四个消息长度字节

            // A body that is not fully in this read is kept, from its length on, for the next read.
            if (requestLength > count)
            {
                rest = SubByte(b, b.Length - count - 4, count + 4);
                return;
            }

            //2. 根据读取出来的总长度，读取消息数据
            string response = buffer.ReadString(requestLength);

            count -= requestLength;
            // A body that fails to parse, or has no t, is dropped; count has already moved past
            // it, so the next header is still found.
            try
            {
                C_type ctype = JsonMapper.ToObject<C_type>(response);
                string type = ctype.t;
                if (type == null)
                {
                    continue;
                }
                //将消息放入消息队列中
                msg.Enqueue(new KeyValuePair<string, string>(type, response));

            }
            catch (Exception)
            {
            }

            // One to three bytes left are a partial header; they go to rest below.
            if (count < 4 && count > 0) {
                Debug.Log("哪里来的消息,fuck2");
            }
        }
        // With count 0, start equals b.Length and SubByte returns an empty array, so nothing
        // carries over.
        rest = SubByte(b, b.Length - count, count);
        buffer.Close();
    }
    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="message"></param>
    public void SendMsg(string message)
    {
        if (!clientSocket.IsConnected)
        {
            return;
        }
        //需要发送的长度
        ByteBuffer writeBuffer = new ByteBuffer();
        // The header is the UTF-8 byte count, not message.Length: a two-character Chinese string
        // counts as 6 bytes.
        byte[] bytes = Encoding.UTF8.GetBytes(message);
        writeBuffer.WriteInt(bytes.Length);
        writeBuffer.WriteString(message);
        byte[] packet = writeBuffer.ToBytes();
        writeBuffer.Close();
        clientSocket.Send(packet, 0, packet.Length);
    }

    /// <summary>  
    /// 将一个字节数组中的一部分截取出来  
    /// </summary>  
    /// <param name="srcBytes">字节数组</param>  
    /// <param name="startIndex">开始索引</param>  
    /// <param name="length">截取长度</param>  
    /// <returns>截取得到的字节数组</returns>  
    public byte[] SubByte(byte[] srcBytes, int startIndex, int length)
    {
        MemoryStream ms = new MemoryStream();
        byte[] des_bytes = new byte[0];
        // A null source gives an empty array and a negative start becomes 0. A start at or past
        // the end gives an empty array, and a length under 1 or past the end means the rest of the
        // array: start 4 and length 0 on 10 bytes give 6 bytes.
        if (srcBytes == null)
        {
            return des_bytes;
        }
        if (startIndex < 0)
        {
            startIndex = 0;
        }
        if (startIndex < srcBytes.Length)
        {
            if (length < 1 || length > srcBytes.Length - startIndex)
            {
                length = srcBytes.Length - startIndex;
            }
            ms.Write(srcBytes, startIndex, length);
            des_bytes = ms.ToArray();
            ms.SetLength(0);
            ms.Position = 0;
        }
        ms.Close();
        ms.Dispose();
        return des_bytes;
    }

    public AsyncTcpSession GetSocket()
    {
        return clientSocket;
    }
    public void SetSocket(AsyncTcpSession socket)
    {
        clientSocket = socket;
    }
    public void ReConnect()
    {
        StartClient();
    }
    void OnApplicationQuit()
    {
        clientSocket.Close();
    }

    // Update is called once per frame
    void Update()
    {
        if (turnScene)
        {
            Application.LoadLevel("Menu");
            turnScene = false;
        }
        // Only one message is handled per frame, so at 30 fps at most 30 a second; a burst waits
        // in the queue.
        if (msg.Count <= 0)
        {
            return;
        }
        msg.TryDequeue(out KeyValuePair<string, string> mMsg);
        switch (mMsg.Key)
        {
            case "finish":
                Debug.LogWarning("finish");
                //游戏结束
                clientSocket.Close();
                InitDelegate.FinishDel(mMsg.Value);
                break;
            case "login":
                // bg is looked up again when missing; OtherLoginDel gets every login body either
                // way.
                if (!bg)
                {
                    bg = GameObject.Find("Image");
                }
                if (bg)
                {
                    Debug.LogWarning("登录成功 = " + mMsg.Value);
                    //登录成功消息
                    InitDelegate.LoginDel(mMsg.Value);
                }
                InitDelegate.OtherLoginDel(mMsg.Value);
                break;
            case "out":
                //玩家退出
                InitDelegate.PlayerOutDel(mMsg.Value);
                break;
            case "err":
                //异常消息
                C_error err = JsonMapper.ToObject<C_error>(mMsg.Value);
                string message = err.c;
                Debug.Log("错误: " + message);
                Instantiate(tip).GetComponent<showMessageTips>().setText(message);
                break;
            case "hat":
                //创建帽子
                InitDelegate.CreateHatDel(mMsg.Value);
                break;
            case "move":
                //协议： {"t":"move","p":1,"a":"jump或者center"}
                InitDelegate.PlayerJumpDel(mMsg.Value);
                break;
            case "p":
                // Position messages are dropped while no other players are counted.
                if (Global.OtherPlayerNum > 0)
                {
                    InitDelegate.PlayerMoveDel(mMsg.Value);
                }
                break;
            case "i":
                InitDelegate.PlayerInfoDel(mMsg.Value);
                break;
            default:
                break;
        }
    }
}
