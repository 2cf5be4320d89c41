// Inlines the <script src> files of an html template: node inline.js <template> <out> <resourcesDir> <threeDir>
const fs = require('fs'), path = require('path');
const [tpl, out, res, three] = process.argv.slice(2);
const map = { 'app/three.min.js': 'build/three.min.js', 'app/OrbitControls.js': 'examples/js/controls/OrbitControls.js' };
const html = fs.readFileSync(tpl, 'utf8').replace(/<script src="([^"]+)"([^>]*)><\/script>/g, (m, src, rest) =>
  '<script' + rest + '>' + fs.readFileSync(map[src] ? path.join(three, map[src]) : path.join(res, src), 'utf8') + '</script>');
fs.mkdirSync(path.dirname(path.resolve(out)), { recursive: true });
fs.writeFileSync(out, html);
