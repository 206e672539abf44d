// Stand-in server for the Socket.IO client tests: the real socket.io 2.x server from npm, on 127.0.0.1 only.
// Usage: node server.js PORT [TRANSPORTS [PING_MS]]; TRANSPORTS "polling" offers no upgrade, PING_MS sets the
// ping interval and timeout. "/": "echo" is sent back with the same arguments (binary ones as attachments) and
// acknowledged with "got" and the count of arguments; "ask" makes it ask "question" with an ack three times ("one",
// "two", a binary one) and send each answer back as "answer"; "/chat" greets each socket with "welcome"; "/private"
// refuses every socket ("Not authorized").
const [port, transports = 'polling,websocket', ping] = process.argv.slice(2);
const options = { transports: transports.split(',') };
if (ping) options.pingInterval = options.pingTimeout = Number(ping);
const server = require('http').createServer();
const io = require('socket.io')(server, options);

io.on('connection', socket => {
  socket.on('echo', (...args) => {
    const ack = typeof args[args.length - 1] === 'function' ? args.pop() : null;
    socket.emit('echo', ...args);
    if (ack) ack('got', args.length);
  });
  socket.on('ask', () => ['one', 'two', Buffer.from([7])].forEach(q => socket.emit('question', q, (...a) => socket.emit('answer', ...a))));
});
io.of('/chat').on('connection', socket => socket.emit('welcome', 'chat', socket.nsp.name));
io.of('/private').use((socket, next) => next(new Error('Not authorized')));

server.listen(Number(port), '127.0.0.1', () => console.log('listening ' + port));
